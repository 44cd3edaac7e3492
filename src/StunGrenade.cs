/*
 * Gives a target a visual stun scaled by how directly its camera faces this object. An angle of 0°
 * gives 1, 60° gives 0.5, 120° gives 0 and wider angles go negative, and the result is then
 * multiplied by rangeMultiplier and 14.
 */
using UnityEngine;

public class StunGrenade : PlayerEffect
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

	public override void DoEffect(Transform target, float rangeMultiplier)
	{
		PlayerCamera pc = target.GetComponentInChildren<PlayerCamera>();

		if(!pc)
        {
			return;
        }

		Transform camTrans = pc.transform;

		VisualEffects vfx = target.GetComponentInChildren<VisualEffects>();

		Vector3 dirTo = (transform.position - camTrans.position).normalized;
		float angleTo = Vector3.Angle(dirTo, camTrans.forward);
		float effect = (120f - angleTo) / 120f;

		vfx.AddVisualEffect(1, effect * rangeMultiplier * 14f);
	}
}
