/*
 * Serializable settings for one ForceLook rule: which axes to align, how hard, and under which
 * animation state.
 */
using System;
using UnityEngine;

[Serializable]
public class ForceLookRig
{
	public enum TargetDir
	{
		Up,
		UnitForward
	}

	public enum StartDir
	{
		Forward,
		Up
	}
	public float force;
	public TargetDir targetDir;
	public StartDir startDir;
	public int animationID = -10;
}
