/*
 * Keeps a decaying measure of recent impacts from objects outside this object's own hierarchy
 * root.
 */
using UnityEngine;

public class HeadCollisionHandler : MonoBehaviour
{
    public float collisionValue;
    
    void Start()
    {

    }
    
    void Update()
    {
        // Moves 6 times deltaTime of the way to 0 each frame, so a value fades within about a
        // second.
        collisionValue = Mathf.Lerp(collisionValue, 0, Time.deltaTime * 6f);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Collisions with parts under the same root are ignored.
        if (collision.transform.root == transform.root) return;

        // A first contact adds half the relative speed, so a 10 m/s hit adds 5. Each
        // ongoing-contact callback then adds a tenth.
        collisionValue += collision.relativeVelocity.magnitude * 0.5f;
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.transform.root == transform.root) return;
        collisionValue += collision.relativeVelocity.magnitude * 0.1f;
    }
}
