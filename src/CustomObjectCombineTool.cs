/*
 * Inspector data only: an object to combine and a local-position flag, with no behaviour.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class CustomObjectCombineTool : MonoBehaviour
{
	public GameObject objectToCombine;

	public bool findLocalPosition;
}
