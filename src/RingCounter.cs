/*
 * Writes the ring status to a text label each frame from TheRing's timers. It shows a final
 * message after the last ring, the travel percentage while the ring moves, and then a countdown to
 * the next ring.
 */
using UnityEngine;
using LorveRia.Dev.GameFramework;
using TMPro;
public class RingCounter : MonoBehaviour {

    public TextMeshProUGUI text;
    bool isWaiting = false;
	// Use this for initialization
	void Start ()
    {
   
	}

    // Update is called once per frame
    void Update ()
    {
        if (!TheRing.Instance)
            return;

        // The divisor adds 50 to timeToTravel. With timeToTravel 100 and timeTravelled 75,
        // progress reads 75 / 150 = 50 %.
        var getPercentage = TheRing.Instance.timeTravelled / (TheRing.Instance.timeToTravel + 50);

        var timeTravelled = TheRing.Instance.timeTravelled - TheRing.Instance.timeToTravel;

        
        
        if (TheRing.Instance.currentRingID >= TheRing.Instance.ringSizes.Length && getPercentage > 1)
        {
            text.text = "FINAL SHOWDOWN";
        }
        else if (getPercentage < 1.01f)
        {
            text.text = "RING PROGRESS: " + (Mathf.Clamp(getPercentage, 0, 1) * 100).ToString("F0") + " %";
        }
        else
        {
            var timeTillNextRing = TheRing.Instance.timeBetweenRings - timeTravelled;

            // The countdown is clamped at 0 for up to 5 seconds past due, after which the moving
            // message is shown instead.
            if (timeTillNextRing > -5)
            {
                text.text = Mathf.Clamp(timeTillNextRing, 0, 999f).ToString("F0") + " UNTIL NEXT RING";
            }
            else
                text.text = "THE RING SHOULD BE MOVING NOW";
        }
        
	}
}
