/*
 * Floats a button toward a goal point and draws a line to it from its anchor. Each LateUpdate
 * moves buttonTarget onto target and takes buttonOffset in buttonTarget's space as the goal, or
 * target's position if buttonTarget is unset. It then caps the goal's height at capY in the root's
 * local space and moves the button toward it with damped spring motion.
 */
using UnityEngine;

public class FloatyButton : MonoBehaviour {



	public Transform target;
	public Transform buttonTarget;
	public Transform button;

	Vector3 velocity;

	LineRenderer line;

	public Vector3 buttonOffset = Vector3.zero;
	public Vector3 buttonTargetOffset = Vector3.zero;

	public float capY = float.PositiveInfinity;

	public float padding = 0.2f;

	float counter;

	public bool isTooHighUp;

	// Use this for initialization
	void Start () {
		line = GetComponentInChildren<LineRenderer>();
		if(buttonTarget)
		{
			buttonTarget.position = target.position;
			button.position = buttonTarget.TransformPoint(buttonOffset);
		}
	}

	// Update is called once per frame
	void LateUpdate () {
		// Unscaled time keeps the float moving during slow motion, and the 0.03 s cap stops large
		// jumps after a stall.
		float deltaTime = Mathf.Clamp(Time.unscaledDeltaTime, 0f, 0.03f);

		if(buttonTarget)
			buttonTarget.position = target.position;

		Vector3 button2 = Vector3.zero;

		if(buttonTarget)
			button2 = buttonTarget.TransformPoint(buttonOffset);
		else
			button2 = target.position;

		Vector3 button2Rel = transform.root.InverseTransformPoint(button2);

		button2Rel.y = Mathf.Clamp(button2Rel.y, float.NegativeInfinity, capY);
		// Set within 0.1 of the cap and never cleared in this class.
		if(button2Rel.y > capY - 0.1f)
			isTooHighUp = true;
		button2 = transform.root.TransformPoint(button2Rel);

		Vector3 distanceVector = (button2 - button.position);

		// Velocity grows by the gap times delta and the step is scaled by 50; keeping 80% of the
		// velocity each frame damps the motion.
		velocity += distanceVector * deltaTime;
		button.transform.position += velocity*deltaTime*50;
		velocity *= 0.8f;

		if(buttonTarget)
		{
			line.SetPosition(0, buttonTarget.position + (button.position - buttonTarget.position).normalized*padding + buttonTargetOffset);
			line.SetPosition(1, button.position);
		}

		counter += deltaTime;
	}
}
