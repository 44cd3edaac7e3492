/*
 * Acts as an end stop for every WAOBJ under the same parent: parts at negative local z, behind
 * this transform's forward axis, are pushed back. FixedUpdate applies drag and a spring force in
 * proportion to how deep a part has gone. LateUpdate runs after the parts have set their
 * positions, and clamps any part still moving inward onto the stop plane.
 */
using UnityEngine;

public class WAStop : MonoBehaviour
{
	public float spring;
	public float drag;
	public float bounce;
	public bool hardStop;
	WAOBJ[] waobj;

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
        
        waobj = transform.parent.GetComponentsInChildren<WAOBJ>();
	}

	private void LateUpdate()
	{
		for(int i=0; i < waobj.Length; i++)
		{
			// Measured in this stop's space, so z is the signed distance along forward.
			var localPos = transform.InverseTransformPoint(waobj[i].transform.position);
			if (localPos.z < 0)
			{

				// WAOBJ velocity is in parent space; it is turned into world space here to compare
				// with forward, then turned back below.
				var vel = transform.parent.TransformDirection(waobj[i].velocity);
				//apply stop
				if(Vector3.Angle(vel,transform.forward) > 90)
				{
					// Angle over 90 means moving deeper. hardStop removes the velocity along
					// forward and snaps the part onto the plane; bounce reflects the velocity and
					// scales it, e.g. 0.5 returns half the speed.
					if (hardStop)
					{
						vel = Vector3.ProjectOnPlane(vel, transform.forward);
						localPos.z = 0;
						waobj[i].transform.position = transform.TransformPoint(localPos);
						waobj[i].Stop(transform.parent.InverseTransformPoint(waobj[i].transform.position));
					}
					if (bounce != 0)
					{
						vel = Vector3.Reflect(vel, transform.forward);
						vel *= bounce;
						localPos.z = 0;
						waobj[i].transform.position = transform.TransformPoint(localPos);
						waobj[i].Stop(transform.parent.InverseTransformPoint(waobj[i].transform.position));
					}
				}
				
				waobj[i].velocity = transform.parent.InverseTransformDirection(vel);
			}
		}
	}
	void FixedUpdate()
	{
		for(int i=0; i < waobj.Length; i++)
		{
			var localPos	 = transform.InverseTransformPoint(waobj[i].transform.position);
			if (localPos.z < 0)
			{
				if (drag != 0)
				{
					waobj[i].velocity *= drag;
				}
				if (spring != 0)
				{
					float dist = Mathf.Abs(localPos.z);
					// The push grows with depth, e.g. spring 10 at depth 0.05 adds 0.5 along
					// forward every fixed step.
					waobj[i].velocity += spring * dist * transform.parent.InverseTransformDirection(transform.forward);
				}
			}
			
		}
	}
}
