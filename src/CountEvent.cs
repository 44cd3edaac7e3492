/*
 * Invokes countEvent after secondsToCount plus a random extra delay chosen once in Start, either
 * once or repeatedly.
 */
using UnityEngine;
using UnityEngine.Events;



public class CountEvent : MonoBehaviour
{

	public UnityEvent countEvent;
	public float additionalRandomSeconds;

	public float secondsToCount = 1;
	bool done;
	float interval;

    public bool repeating;
	// Use this for initialization
	void Start ()
	{
		secondsToCount += Random.Range (0f, additionalRandomSeconds);
		interval = secondsToCount;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		if (done) {
			return;
		}
        secondsToCount -= Time.deltaTime;

        
        if (secondsToCount < 0) {

            if(!repeating)
            {
                done = true;
            }
            else
            {
                // Adding interval instead of resetting carries the overshoot forward, so repeats
                // stay on schedule rather than drifting by frame time.
                secondsToCount += interval;
            }
			countEvent.Invoke ();
		}
	}

}
