/*
 * Fires collisionEvent when a dead Damagable object hits something outside its own hierarchy at a
 * relative speed of at least 5. It can first move a chosen transform to the contact height. With
 * onlyOnce it fires a single time; otherwise hits are throttled to one per 0.1 s using counter.
 */
using UnityEngine;
using UnityEngine.Events;

public class CarPostDeathExplosion : MonoBehaviour
{
    public UnityEvent collisionEvent;

    private Damagable damagable;

    private bool done;

    public Transform transformToMoveToCollisionPoint;

    public bool onlyOnce = true;

    /// <summary>
    /// Starts at 1, so the first qualifying hit is never throttled.
    /// </summary>
    private float counter = 1f;

    private void Start()
    {
        this.damagable = base.GetComponent<Damagable>();
    }

    private void Update()
    {
        if (!this.onlyOnce)
        {
            this.counter += Time.deltaTime;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Collisions between parts that share the same root are ignored.
        if (collision.transform.root == base.transform.root)
        {
            return;
        }
        if (collision.relativeVelocity.magnitude < 5f)
        {
            return;
        }
        if (!this.damagable.dead)
        {
            return;
        }
        if (this.done)
        {
            return;
        }
        if (this.onlyOnce)
        {
            this.done = true;
        }
        else if (this.counter < 0.1f)
        {
            return;
        }
        this.counter = 0f;
        if (this.transformToMoveToCollisionPoint)
        {
            // Only Y is moved to the first contact's height; X and Z are kept.
            this.transformToMoveToCollisionPoint.position = new Vector3(this.transformToMoveToCollisionPoint.position.x, collision.contacts[0].point.y, this.transformToMoveToCollisionPoint.position.z);
        }
        this.collisionEvent.Invoke();
    }

    /// <summary>
    /// Blocks all later events even when onlyOnce is false, because done is checked before the
    /// throttle.
    /// </summary>
    public void Disable()
    {
        this.done = true;
    }
}
