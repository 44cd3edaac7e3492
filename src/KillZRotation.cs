/*
 * Each frame, zeroes the roll of this transform while keeping its pitch and yaw.
 */
using UnityEngine;

public class KillZRotation : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		this.transform.rotation = Quaternion.Euler(this.transform.rotation.eulerAngles.x, this.transform.rotation.eulerAngles.y, 0f);
	}
}
