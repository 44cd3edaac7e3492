/*
 * Holds no behaviour; Holding finds it with GetComponentInChildren to take its transform.
 */
using UnityEngine;

public class HoldingBaseTransform : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
