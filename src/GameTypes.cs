using System;
using UnityEngine;

public enum Animations
{
    Nothing = -1,
    Holding = 0
}

public enum ColorFeedMarking
{
    Self,
    Friendly,
    Enemy
}

public static class InputMode
{
    public const TABGInput.InputType Constant = TABGInput.InputType.Controller;
}

public struct TurbineState
{
    public Vector3 Position;
    public Quaternion Rotation;
    public float SpeedFactor;
}

[Serializable]
public class Loot
{
    public GameObject prefab;
    public int quantity = 1;
}

public class Taser : PlayerEffect
{
    public override void DoEffect(Transform target, float multiplier)
    {
        PhysicsEffects effects = target.GetComponent<PhysicsEffects>();
        if (effects)
        {
            effects.Tase(multiplier);
        }
    }
}

public class Downedtexttag : MonoBehaviour
{
}

public class DropperBaseTag : MonoBehaviour
{
}

public class WormSegment : MonoBehaviour
{
}

public class TeamMateNames : MonoBehaviour
{
}
