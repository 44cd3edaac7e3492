/*
 * Holds a healing item's health amount and heal duration, set in the inspector.
 */
using UnityEngine;

public class HealingItem : MonoBehaviour
{
	public float healingAmount;
    public float healingTime;
}
