/*
 * Flies a camera that always looks straight down. Input accelerates it along world axes and is
 * doubled while shift is held. Position moves by velocity times 150 and movementMultiplier, and
 * each fixed step multiplies velocity by drag, so 0.85 removes 15% per step.
 */
using UnityEngine;

public class TopCameraMovement : MonoBehaviour
{

    private Vector3 velocity;
    private GenericInputHandler inputHandler;
    // Start is called before the first frame update
    void Start()
    {
        inputHandler = GetComponent<GenericInputHandler>();
    }

    public float movementMultiplier = 1f;
    public float drag = .85f;

    // Update is called once per frame
    void Update()
    {
        this.transform.rotation = Quaternion.LookRotation(Vector3.down);

        Vector3 inputDirection = inputHandler.inputDirection;
        if (inputHandler.shift)
        {
            inputDirection *= 2f;
        }

        Vector3 direction = Vector3.forward * inputDirection.z + Vector3.right * inputDirection.x + Vector3.up * inputDirection.y;
        
        velocity += direction * Time.deltaTime;

        this.transform.position += velocity * Time.deltaTime * movementMultiplier * 150f;
    }

    private void FixedUpdate()
    {
        velocity = velocity * drag;
    }
}
