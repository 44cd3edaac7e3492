/*
 * When the object is destroyed, logs a message and invokes stripEvent.
 */
using UnityEngine;

public class StripEvent : MonoBehaviour {

    public UnityEngine.Events.UnityEvent stripEvent;

    void OnDestroy()
    {
        Debug.Log("BOOM");
        stripEvent.Invoke();
    }

}
