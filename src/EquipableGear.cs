/*
 * A component holding a single public damageFactor value.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.Networking;
using UnityEngine.PostProcessing;

public class EquipableGear : MonoBehaviour
{
	public float damageFactor;
}
