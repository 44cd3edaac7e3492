/*
 * An Interactable that switches its own component off in Awake.
 */
using UnityEngine;

public class Door : Interactable
{

	public AnimationCurve openCurve;
	public AnimationCurve closeCurve;
	private bool isOpen;
	private bool isAnimating;
	private Transform hinge;

	private bool goingForward;
	// Use this for initialization
	void Awake ()
	{
		enabled = false;
	}
	
	
}
