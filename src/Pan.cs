/*
 * Holds a helmet Gear and an armor Gear set in the Inspector.
 */
using UnityEngine;

public class Pan : MonoBehaviour
{
    public Gear helmet;
    public Gear armor;
}
