/*
 * Applies one JointSettings entry per animation state of the root AnimationHandler to this
 * object's ConfigurableJoint. It reapplies only when the state changes. Start copies the joint's
 * own limits into defaultSettings to use as the fallback.
 */
using Sirenix.OdinInspector;
using UnityEngine;


public class ChangeJointSettingsByAnimation : MonoBehaviour
{
    public JointSettings defaultSettings;
	public JointSettings[] jointSettings;
	public ConfigurableJoint joint;

	private AnimationHandler anim;

	private int currentState = -1;

	// Use this for initialization
	void Start ()
	{
		joint = GetComponent<ConfigurableJoint> ();
		anim = transform.root.GetComponent<AnimationHandler> ();
		defaultSettings.minX = joint.lowAngularXLimit.limit;
		defaultSettings.maxX = joint.highAngularXLimit.limit;
		defaultSettings.limitY = joint.angularYLimit.limit;
		defaultSettings.limitZ = joint.angularZLimit.limit;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// States outside the array are ignored and currentState keeps its old value, so returning
		// to that same state afterwards does not reapply it.
		if (anim.animationState >= this.jointSettings.Length || anim.animationState < 0) {
			return;
		}
		if (currentState != anim.animationState) {
			currentState = anim.animationState;
			// An entry whose four limits are all zero restores the limits captured in Start
			// instead.
			if (this.jointSettings [currentState].minX == 0 && this.jointSettings [currentState].maxX == 0 && this.jointSettings [currentState].limitY == 0 && this.jointSettings [currentState].limitZ == 0) {

				JointUtilities.SetJointSettings (defaultSettings, this.joint);

			} else {

				JointUtilities.SetJointSettings (this.jointSettings [currentState], this.joint);
			}
		}
	}
}
