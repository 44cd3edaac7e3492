/*
 * Plays the FMOD event at the first contact point when this object hits something outside its own
 * hierarchy that has no rigidbody and the hit is hard enough.
 */
using UnityEngine;

public class PlaySoundOnCollision : MonoBehaviour
{
    [FMODUnity.EventRef]public string collisionSound;
    public float threshold = 1f;
    void Start()
    {
		
    }
    void Update()
    {
		
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.root == transform.root) return;
		
        if (collision.rigidbody) return;

        // The impulse is scaled by 0.01, so with the default threshold of 1 an impulse magnitude
        // of at least 100 is needed.
        if ((collision.impulse.magnitude * 0.01f < threshold)) return;
		
        FMODUnity.RuntimeManager.PlayOneShot(collisionSound, collision.contacts[0].point);
    }
}
