/*
 * Data-only component: the multipliers default to 1 and the flags to false, and it has no logic of
 * its own.
 */
using UnityEngine;

public class AttachmentStats : MonoBehaviour
{
	public float recoilMultiplier = 1;
	public float damageMultiplier = 1;
	public bool suppressor = false;
	public bool alien = false;


	public GameObject addedEffect;
	public Material bulletMaterial;
}
