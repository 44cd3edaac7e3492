/*
 * Moves a particle system to each collision point with another body, turns it along the contact
 * normal and plays it, at most once every 0.1 seconds.
 */
using UnityEngine;
using VacuumShaders.TerrainToMesh;


public class CollisionParticle : MonoBehaviour
{
	public ParticleSystem part;
    private float counter;
	void Update ()
	{
        counter += Time.deltaTime;

    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.root == transform.root)
        {
            return;
        }
        
        // Hits from the same root return earlier, so they never reset the timer.
        if (counter < .1f)
        {
            return;
        }
        counter = 0;

        part.transform.position = collision.contacts[0].point;
        part.transform.rotation = Quaternion.LookRotation(collision.contacts[0].normal);
        part.Play();
    }
}
