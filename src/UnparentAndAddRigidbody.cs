/*
 * Detaches this object from its parent and turns it into a physics body with a configurable mass.
 */
using UnityEngine;

public class UnparentAndAddRigidbody : MonoBehaviour {
    public float rigidbodyMass = 2f;

    public void DoThing(){
        transform.parent = null;
        Rigidbody r = gameObject.AddComponent<Rigidbody>();
        r.mass = rigidbodyMass;
    }
}
