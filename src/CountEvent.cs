using UnityEngine;
using UnityEngine.Events;



public class CountEvent : MonoBehaviour
{

	public UnityEvent countEvent;
	public float additionalRandomSeconds;

	public float secondsToCount = 1;
	bool done;

    public bool repeating;
	// Use this for initialization
	void Start ()
	{
		secondsToCount += Random.Range (0f, additionalRandomSeconds);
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
			countEvent.Invoke ();
		}
	}

}
