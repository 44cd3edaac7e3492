/*
 * Every physics step pushes each child Rigidbody with a noise-based acceleration read from its X/Z
 * position and scaled by force.
 */
using UnityEngine;

public class ChickenManManEffect : MonoBehaviour
{
    private Rigidbody[] rigs;

    public float force;

    private void Start()
    {
        this.rigs = base.GetComponentsInChildren<Rigidbody>();
    }

    private void FixedUpdate()
    {
        // Scaling position by 100 makes the noise change quickly. All three components read the
        // same sample minus 0.5, so each push lies along the (1,1,1) diagonal, at most about
        // ±0.5·force per axis.
        float noiseScale = 100f;
        foreach (Rigidbody rigidbody in this.rigs)
        {
            Vector3 force = new Vector3(Mathf.PerlinNoise(rigidbody.transform.position.x * noiseScale, rigidbody.transform.position.z * noiseScale) - 0.5f, Mathf.PerlinNoise(rigidbody.transform.position.x * noiseScale, rigidbody.transform.position.z * noiseScale) - 0.5f, Mathf.PerlinNoise(rigidbody.transform.position.x * noiseScale, rigidbody.transform.position.z * noiseScale) - 0.5f);
            rigidbody.AddForce(force * this.force, ForceMode.Acceleration);
        }
    }
}
