/*
 * Fires collisionEvent once, on the first collision after minWaitTime has counted down; later
 * collisions do nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class CollisionEvent : MonoBehaviour
{

	public UnityEvent collisionEvent;
	public float minWaitTime;



	bool done;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (minWaitTime > 0)
        {
            // The countdown consumes minWaitTime itself, so the inspector value is not kept.
            minWaitTime -= Time.deltaTime;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        
		if (done) {
			return;
		}
        if (minWaitTime > 0)
        {
            return;
        }
        done = true;
        collisionEvent.Invoke();
	}

}
