/*
 * Runs a volley effect once on start. The move transform rises on a spring toward a point up to 8
 * units overhead while turning to face up. The scaler then grows, the arrows spread out with its
 * scale, and each arrow is shot after a random delay of up to 2 s. The arrows' starting local
 * positions are recorded first, so the spread is always relative to their layout in the prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VolleyGrenade : MonoBehaviour
{
	private MoveTransform[] arrows;

	private Vector3[] startPositions;

	public Transform arrowHolder;

	public Transform move;

	public PhysicsScaler scaler1;

	public AnimationCurve arrowMoveCurve;

	public LayerMask mask;

	public float moveUpSpring = 1f;

	private void Start()
	{
		arrows = GetComponentsInChildren<MoveTransform>();
		startPositions = new Vector3[arrows.Length];
		for (int i = 0; i < startPositions.Length; i++)
		{
			startPositions[i] = arrows[i].transform.localPosition;
		}
		StartCoroutine(PlayEffect());
	}

	private void Update()
	{
	}

	private IEnumerator PlayEffect()
	{
		Vector3 target = base.transform.position + Vector3.up * 8f;
		Ray ray = new Ray(base.transform.position, Vector3.up);
		Physics.Raycast(ray, out var hitInfo, 8f, mask);
		if (hitInfo.transform)
		{
			// Stops 0.6 units below any masked ceiling within 8 units, so the effect stays beneath
			// it.
			target = base.transform.position + (hitInfo.distance - 0.6f) * Vector3.up;
		}
		float t = 0f;
		Vector3 velocity = Vector3.zero;
		Vector3 torque = Vector3.zero;
		while (t < 0.5f)
		{
			t += Time.deltaTime;
			Vector3 uprightTorque = Vector3.Cross(move.forward, Vector3.up) * Vector3.Angle(move.forward, Vector3.up);
			torque += uprightTorque * Time.deltaTime * 400f;
			// Damping of 0.7 and 0.85 per frame keeps the spin and the rise from overshooting.
			torque *= 0.7f;
			move.Rotate(torque * Time.deltaTime, Space.World);
			Vector3 toTarget = target - move.position;
			toTarget = Vector3.ClampMagnitude(toTarget, 1f);
			velocity += toTarget * Time.deltaTime * 1.3f * moveUpSpring;
			velocity *= 0.85f;
			move.position += velocity * Time.deltaTime;
			yield return null;
		}
		scaler1.targetScale = 300f;
		t = 0f;
		while (t < 0.2f)
		{
			t += Time.deltaTime;
			// The arrows spread in proportion to the scaler's x scale, and at a scale of 26 they
			// sit at their recorded positions.
			float spreadScale = scaler1.transform.localScale.x / 26f;
			for (int j = 0; j < startPositions.Length; j++)
			{
				arrows[j].transform.localPosition = startPositions[j] * spreadScale;
			}
			yield return null;
		}
		for (int k = 0; k < arrows.Length; k++)
		{
			StartCoroutine(ShootArrow(arrows[k].transform, Random.Range(0f, 2f)));
		}
		t = 0f;
		while (t < 0.2f)
		{
			t += Time.deltaTime;
			float spreadScale = scaler1.transform.localScale.x / 26f;
			for (int l = 0; l < startPositions.Length; l++)
			{
				arrows[l].transform.localPosition = startPositions[l] * spreadScale;
			}
			yield return null;
		}
		yield return new WaitForSeconds(2.5f);
		scaler1.targetScale = 0f;
		yield return new WaitForSeconds(1f);
	}

	private IEnumerator ShootArrow(Transform target, float delay)
	{
		yield return new WaitForSeconds(delay);
		float t = 0f;
		float lastValue = 0f;
		// Runs until the curve's last key time, treating the curve value as distance travelled
		// backward along the arrow's forward axis and applying it as per-frame deltas.
		while (t < arrowMoveCurve.keys[arrowMoveCurve.keys.Length - 1].time)
		{
			float value = arrowMoveCurve.Evaluate(t);
			float delta = value - lastValue;
			target.position += -target.forward * delta;
			lastValue = arrowMoveCurve.Evaluate(t);
			t += Time.deltaTime;
			yield return null;
		}
		// Once the scripted move ends, MoveTransform and RaycastTrail take over the arrow.
		target.GetComponent<MoveTransform>().enabled = true;
		target.GetComponent<RaycastTrail>().enabled = true;
	}
}
