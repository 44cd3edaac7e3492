/*
 * Once a second while the player has control, casts down from 500 units above the torso to torso
 * level and lifts the object over any masked surface it hits.
 */
using UnityEngine;

public class UnderMapFix : MonoBehaviour
{
	private HasControl hasControl;

	private float counter;

	private Transform torso;

	public LayerMask mask;

	private void Start()
	{
		torso = GetComponentInChildren<Torso>().transform;
		hasControl = GetComponent<HasControl>();
	}

	private void Update()
	{
		if (hasControl && hasControl.hasControl)
		{
			counter += Time.deltaTime;
			if (counter > 1f)
			{
				counter = 0f;
				Ray ray = new Ray(torso.position + Vector3.up * 500f, Vector3.down);
				Physics.Raycast(ray, out var hitInfo, 500f, mask);
				if (hitInfo.transform)
				{
					// For example, a hit 3 units above the torso raises the object by 5.
					base.transform.position += Vector3.up * (Vector3.Distance(torso.position, hitInfo.point) + 2f);
				}
			}
		}
	}
}
