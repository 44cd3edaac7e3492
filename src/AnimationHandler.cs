/*
 * Stores the animation state number that the movement scripts read.
 */
using UnityEngine;

public class AnimationHandler : MonoBehaviour
{
    public int animationState;

    public void ChangeAnimationState(byte newState)
    {
        animationState = newState;
    }
}
