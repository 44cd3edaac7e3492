/*
 * Each frame moves toward target by the fraction deltaTime times speed of the remaining gap, so it
 * eases in.
 */
using UnityEngine;

public class LerpTo : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		base.transform.position = Vector3.Lerp(base.transform.position, this.target.position, Time.deltaTime * this.speed);
	}

	public Transform target;

	public float speed = 5f;
}
