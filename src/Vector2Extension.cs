/*
 * Adds Vector2 helpers for the signed angle between two vectors and rotation about the origin,
 * both working in radians.
 */
using UnityEngine;

public static class Vector2Extension
{
    public static float SignedAngle(this Vector2 v1, Vector2 v2)
    {
        Vector2 v1_norm = v1.normalized;
        Vector2 v2_norm = v2.normalized;
        // The dot product of the unit vectors is the cosine of the angle. It is clamped because
        // rounding can push it past ±1, where Acos returns NaN.
        float sin = Vector2.Dot(v1_norm, v2_norm);

        if (sin > 1.0f)
            sin = 1.0f;
        if (sin < -1.0f)
            sin = -1.0f;

        float angle = Mathf.Acos(sin);

        // The dot with v1 turned 90° counterclockwise gives the side v2 is on. For (1,0) and (0,1)
        // it is 1, so the result is +π/2.
        var perp = Vector2.Dot(new Vector2(-v1_norm.y, v1_norm.x), v2_norm);

        if (perp >= 0.0f)
            return angle;
        else
            return -angle;
    }

    /// <summary>
    /// This method rotates a 2D point set around the origin (0,0)
    /// with a given angle
    /// </summary>
    public static Vector2 Rotate(this Vector2 v, float theta)
    {
        // Mathf.Cos takes radians. Positive theta turns counterclockwise, so (1,0) rotated by π/2
        // becomes (0,1).
        float _cos = Mathf.Cos(theta);
        float _sin = Mathf.Sin(theta);
        float tx = v.x * _cos - v.y * _sin;
        float ty = v.x * _sin + v.y * _cos;

        return new Vector2(tx, ty);
    }
}
