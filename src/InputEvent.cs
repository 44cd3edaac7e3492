/*
 * Invokes a configurable UnityEvent when the chosen key is pressed. Call fires the same event
 * without the key.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class InputEvent : MonoBehaviour {

    public KeyCode keyCode;
    public UnityEvent inputEvent;
	// Use this for initialization
	void Start () {
		
	}
    public void Call() {
        inputEvent.Invoke();
    }
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(keyCode))
        {
            Call();
        }
	}
}
