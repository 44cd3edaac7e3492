/*
 * Cancels uniform parent scaling by dividing the starting scale by the parent's x scale. Under a
 * parent scaled to 2, this object is halved.
 */
using UnityEngine;

public class KeepLocalScale : MonoBehaviour {
  private Vector3 startScale;
	// Use this for initialization
	void Start () {
	  startScale = transform.localScale;
    }

    private void LateUpdate()
    {
        transform.localScale = startScale / transform.parent.localScale.x;
    }
}
