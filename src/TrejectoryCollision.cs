/*
 * Serializable data: a rotation direction, a normal, and a collision id that defaults to
 * int.MaxValue.
 */
using UnityEngine;

[System.Serializable]
public class TrejectoryCollision
{
    public Vector3 rotationDirection;
    public Vector3 normal;
    public int collisionID = int.MaxValue;
}
