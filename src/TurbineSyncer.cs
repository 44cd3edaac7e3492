/*
 * Keeps turbine states looked up by position: entries are added with a rotation and speed factor,
 * later rotations overwrite the first matching entry, and getters return stored values or a
 * fallback on a miss.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurbineSyncer : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void InitTurbineState(Vector3 position, Quaternion rotation, float speedFactor)
	{
		// No duplicate check; with two entries at one position only the first is ever read or
		// updated.
		this.m_turbineStates.Add(new TurbineState
		{
			Position = position,
			Rotation = rotation,
			SpeedFactor = speedFactor
		});
	}

	public void SetTurbineState(Vector3 position, Quaternion rotation)
	{
		for (int i = 0; i < this.m_turbineStates.Count; i++)
		{
			TurbineState value = this.m_turbineStates[i];
			if (value.Position == position)
			{
				value.Rotation = rotation;
				// The copy is written back at index i so the list holds the new rotation.
				this.m_turbineStates[i] = value;
				break;
			}
		}
	}

	public Quaternion GetTurbineRotation(Vector3 position)
	{
		for (int i = 0; i < this.m_turbineStates.Count; i++)
		{
			TurbineState turbineState = this.m_turbineStates[i];
			if (turbineState.Position == position)
			{
				return turbineState.Rotation;
			}
		}
		// A miss returns an all-zero quaternion, not identity; HasTurbineRotation tells the cases
		// apart.
		return default(Quaternion);
	}

	public float GetTurbineSpeedFactor(Vector3 position)
	{
		for (int i = 0; i < this.m_turbineStates.Count; i++)
		{
			TurbineState turbineState = this.m_turbineStates[i];
			if (turbineState.Position == position)
			{
				return turbineState.SpeedFactor;
			}
		}
		// -1 marks a missing position.
		return -1f;
	}

	public bool HasTurbineRotation(Vector3 position)
	{
		for (int i = 0; i < this.m_turbineStates.Count; i++)
		{
			if (this.m_turbineStates[i].Position == position)
			{
				return true;
			}
		}
		return false;
	}

	private List<TurbineState> m_turbineStates = new List<TurbineState>();
}
