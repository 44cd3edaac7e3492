using UnityEngine;

public class TransformVelocity : MonoBehaviour {
    public Vector3 velocity;
    private Vector3 lastPosition;

    // Start is called before the first frame update
    void Start()
    {
        lastPosition = transform.position;
    }

    void FixedUpdate()
    {
        velocity = transform.position - lastPosition;
        lastPosition = transform.position;
    }
}
