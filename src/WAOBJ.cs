/*
 * Moves one moving part of a gun as a damped spring that pulls it back to its starting local
 * position, and gives it a velocity kick each time the parent Gun fires. Start registers a shot
 * callback with the Gun. FixedUpdate integrates velocity into currentState, and Update blends the
 * last two fixed steps so the motion looks smooth at any frame rate. A sibling WAFireStop can give
 * a different target position, and WAStop components change velocity and call Stop to pin the
 * part.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

public class WAOBJ : MonoBehaviour
{
	public enum ShotType
	{
		All,
		BurstStart
	}
	public ShotType shotType = ShotType.All;

    Vector3 startPos;
    public Vector3 defaultPos
    {
        get { return startPos; }
    }
    public Vector3 defaultPosWorld
    {
        get {return transform.parent.TransformPoint(startPos);}
    }

	[Header("Shoot")]
	public Vector3 force = new Vector3(0,0,-1.0f);
	[Header("Stats")]
	public float spring = 1;
	public float springCap;
	public float drag = 0.8f;
	public float shootDelay;
	private WAFireStop fireNode;
	[HideInInspector]public Vector3 velocity = Vector3.zero;
	Vector3 currentState;
	Vector3 previousState;
	bool isPlayingShots;

    /// <summary>
    /// Removes this component when a local player exists but the holdable is not held, and returns
    /// true so that Start exits without registering callbacks on a destroyed component.
    /// </summary>
    bool RemoveSelfIfPickup()
    {
        var heldObject = GetComponentInParent<HoldableObject>();
        //If this is an ingame player and the gun is not picked up destroy this
        if (Player.localPlayer && !heldObject.isHeld)
        {
            DestroyImmediate(this);
            return true;
        }
        return false;
    }
    // Use this for initialization
    void Start ()
	{
        if (RemoveSelfIfPickup())
        {
            return;
        }

        if(shotType == ShotType.All)
			GetComponentInParent<Gun>().AddShootAction(ShootAction);
		if(shotType == ShotType.BurstStart)
			GetComponentInParent<Gun>().AddBurstStartAction(ShootActionBurst);
		// Takes the first WAFireStop under the same parent, or null if there is none; GetTargetPos
		// and PlayShoot both allow for null.
		fireNode = transform.parent.GetComponentInChildren<WAFireStop>();
		// Both states and startPos begin at the current local position, so the part starts at rest
		// with no interpolation jump.
		currentState = transform.localPosition;
		previousState = transform.localPosition;
		startPos = transform.localPosition;

	}

	public void Stop(Vector3 stopPos)
	{
		// Setting both states to the same point closes the interpolation gap, so Update places the
		// part exactly there instead of lerping from its old position.
		currentState = stopPos;
		previousState = stopPos;
	}

	void FixedUpdate()
	{
		// The old state is saved before integrating so that Update can blend between the two.
		previousState = currentState;
		Vector3 targetPos = GetTargetPos();
		Vector3 diff = targetPos - transform.localPosition;
		// A springCap of zero means no cap; otherwise the pull is limited, e.g. a diff of length
		// 0.5 with cap 0.1 is cut to 0.1.
		if(springCap != 0)
			diff = Vector3.ClampMagnitude(diff, springCap);
		// With spring 1, a fixedDeltaTime of 0.02 and a diff of 0.01, velocity gains
		// 0.01*1*200*0.02 = 0.04; a drag of 0.8 then keeps 80% of the velocity each step.
		velocity += diff * spring * 200 * Time.fixedDeltaTime;
		velocity *= drag;
		currentState += velocity * Time.fixedDeltaTime;
		
	}
	
	void Update()
	{
		// Fraction of the current fixed step that has passed, e.g. time 1.01, fixedTime 1.00 and
		// step 0.02 give 0.5, halfway between the states.
		float alpha = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;
		Vector3 pos = Vector3.Lerp(previousState, currentState, alpha);
		transform.localPosition = pos;
	}

	Vector3 GetTargetPos()
	{
		Vector3 targetPos = Vector3.zero;
		// A zero targetPos from the fire stop counts as "no target", so the part falls back to its
		// start position.
		if (fireNode && fireNode.enabled && fireNode.targetPos != Vector3.zero)
		{
			targetPos = fireNode.targetPos;
		}
		else
		{
			targetPos = defaultPos;
		}
		return targetPos;
	}
	public void ShootActionBurst()
	{
		if(shootDelay == 0)
			PlayShoot();
		else
			StartCoroutine(DelayShoot());
	}
	public void ShootAction()
	{
		if (shootDelay == 0)
			PlayShoot();
		else
			StartCoroutine(DelayShoot());
	}
	IEnumerator DelayShoot()
	{
		yield return new WaitForSeconds(shootDelay);
		PlayShoot();
	}
	/// <summary>
	/// Only adds an impulse; FixedUpdate turns it into motion on later steps.
	/// </summary>
	public void PlayShoot()
	{
		velocity += force;
		if (fireNode && fireNode.enabled)
		{
			fireNode.Shoot();
		}
	}
	public void PlayShootSequence()
	{
		// The flag stops overlapping sequences while one is still running.
		if (isPlayingShots)
			return;
		StartCoroutine(ShootSequence());
	}
	IEnumerator ShootSequence()
	{
		isPlayingShots = true;
		Gun g = GetComponentInParent<Gun>();
		int shots = 0;
		// Fires ten shots, spaced by the Gun's rateOfFire.
		while (shots < 10)
		{
			ShootAction();
			shots++;
			yield return new WaitForSeconds(g.rateOfFire);
		}
		isPlayingShots = false;
	}
}
