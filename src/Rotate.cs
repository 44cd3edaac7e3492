/*
 * Spins its transform every frame about rotation, scaled by both multipliers, speedFactor and
 * deltaTime. When a TurbineSyncer exists, the first object at a given position picks a random
 * start rotation and speed and registers them. Others at that position take over the stored state,
 * and the rotation is written back each frame.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	public Vector3 rotation;

	public Vector3 randomStartDirection;

	public Vector2 randomStartRange;

	private TurbineSyncer m_syncer;

	/// <summary>
	/// RotateVelocity drives this value, starting it at zero and letting it decay.
	/// </summary>
	[HideInInspector]
	public float muyultiplier = 0.7f;

	public float Mulitpliuer = 1f;

	public Vector2 randomSpeedRange = Vector2.one;

	private float speedFactor = 1f;

	private void Start()
	{
		m_syncer = Object.FindObjectOfType<TurbineSyncer>();
		if (m_syncer == null)
		{
			return;
		}
		if (!m_syncer.HasTurbineRotation(base.transform.position))
		{
			base.transform.Rotate(randomStartDirection * Random.Range(randomStartRange.x, randomStartRange.y), Space.Self);
			speedFactor = Random.Range(randomSpeedRange.x, randomSpeedRange.y);
			m_syncer.InitTurbineState(base.transform.position, base.transform.rotation, speedFactor);
		}
		else
		{
			base.transform.rotation = m_syncer.GetTurbineRotation(base.transform.position);
			speedFactor = m_syncer.GetTurbineSpeedFactor(base.transform.position);
		}
	}

	private void Update()
	{
		base.transform.Rotate(rotation * muyultiplier * Time.deltaTime * Mulitpliuer * speedFactor, Space.Self);
		if (!(m_syncer == null))
		{
			m_syncer.SetTurbineState(base.transform.position, base.transform.rotation);
		}
	}
}
