/*
 * Feeds camera shake to the local player's WobbleShake until the last curve key's time, scaling
 * each frame's shake by the curve value. With auto set it starts on its own at Start, and
 * otherwise Play starts it. Nothing plays if no local player or WobbleShake was found at Start.
 */
using System.Collections;
using UnityEngine;

public class ShakeOverTime : MonoBehaviour
{
	public AnimationCurve curve;
	public Vector3 shake;
	public Vector3 additionalRandom;
	[HideInInspector] public WobbleShake wobbleShake;
	public bool world;
	public bool auto;
	public float friction = 0.8f;
	public float rangeMultiplier = 1;

	private void Start()
	{
		if (!Player.localPlayer)
		{
			return;
		}

		wobbleShake = Player.localPlayer.GetComponentInChildren<WobbleShake>();

		if (wobbleShake && auto)
		{
			StartCoroutine(PlayShake());
		}
	}

	public void Play()
	{
		if (wobbleShake)
			StartCoroutine(PlayShake());
	}

	private IEnumerator PlayShake()
	{
		float t = 0;

		while (t < curve.keys[curve.keys.Length - 1].time)
		{
			DoShake(curve.Evaluate(t));

			t += Time.deltaTime;

			yield return null;
		}
	}

	private void DoShake(float multiplire)
	{
		// The whole shake is skipped while the local torso is more than 450 units away.
		if (Player.localPlayer && Vector3.Distance(transform.position, Player.localPlayer.m_torso.transform.position) > 450)
		{
			return;
		}

		if (wobbleShake)
		{
			// Each axis is jittered by up to ±additionalRandom, so shake.x 1 with random 0.5 gives
			// 0.5 to 1.5. World mode keeps only the magnitude and points it along this object's
			// forward.
			Vector3 addShake = new Vector3(shake.x + Random.Range(-additionalRandom.x, additionalRandom.x), shake.y + Random.Range(-additionalRandom.y, additionalRandom.y), shake.z + Random.Range(-additionalRandom.z, additionalRandom.z));

			if(world)
			{
				wobbleShake.AddShakeWorld(transform.forward * multiplire * addShake.magnitude, friction, transform.position, rangeMultiplier);
			}
            else
            {
				wobbleShake.AddShake(addShake * multiplire, friction, transform.position, rangeMultiplier);
			}
		}
	}
}
