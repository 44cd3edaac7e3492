/*
 * Deals fixed damage to a Damagable it hits hard enough, at most once per half second. The damage
 * points opposite the relative velocity and lands at the first contact point.
 */
using UnityEngine;

public class CollisionDamage : MonoBehaviour
{
    public float damage = 25;
    public float threshold = 5;

    private float counter = 0;

    void Update ()
    {
        counter += Time.deltaTime;

    }

	void OnCollisionEnter (Collision collision)
	{
        if (collision.transform.root == transform.root)
        {
            return;
        }
        Damagable damagable = collision.gameObject.GetComponent<Damagable>();
		if (!damagable)
        {
			return;
		}
        if (collision.impactForceSum.magnitude < threshold)
        {
            return;
        }
        // counter rises in Update and is reset only when damage is dealt.
        if (counter < .5f)
        {
            return;
        }

        counter = 0;

        damagable.TakeDamage (-collision.relativeVelocity.normalized * damage, collision.contacts [0].point);

	}

}
