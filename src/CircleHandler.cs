/*
 * Animates a circle marker with damped springs. Its local height rises toward 1 when IsOut and
 * sinks toward 0 otherwise, while its scale settles at 0.15. Update builds velocity using
 * deltaTime capped at 0.03 s, and FixedUpdate bleeds velocity off. Setup makes the follow
 * component track a pickup.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class CircleHandler : MonoBehaviour
{
    public Transform circle;

    public FollowTransformWithOffset follow;

    private float scaleVel;

    private float posVel;

    public bool IsOut;

    private bool canBoop = true;

    public void Setup(Pickup pickup)
    {
        this.follow = base.GetComponent<FollowTransformWithOffset>();
        this.follow.m_target = pickup;
    }

    private void Update()
    {
        float deltaTime = Mathf.Clamp(Time.deltaTime, 0f, 0.03f);
        if (this.IsOut)
        {
            posVel += (1f - this.circle.localPosition.y) * deltaTime;
            this.canBoop = true;
        }
        else
        {
            posVel += (0f - this.circle.localPosition.y) * deltaTime;
        }
        // The spring reads localPosition.y but moves the circle along world up, scaled by 120.
        this.circle.position += Vector3.up * posVel * deltaTime * 120f;
        this.scaleVel += (0.15f - this.circle.localScale.x) * deltaTime;
        this.circle.localScale += Vector3.one * this.scaleVel * deltaTime * 120f;
    }

    private void FixedUpdate()
    {
        this.posVel *= 0.8f;
        this.scaleVel *= 0.85f;
    }

    [Button(ButtonSizes.Small)]
    public void Boop()
    {
    }
}
