/*
 * Flies the camera using the input handler's direction vector. Input is added to a velocity each
 * frame, the velocity is damped by drag, and the position moves along it relative to the camera's
 * own facing.
 */
using UnityEngine;

namespace PhysicsDressingSystem
{
    public class CameraMovement : MonoBehaviour
    {
        private Vector3 velocity;
        public float movementMultiplier = 1f, drag = 0.85f;
        private GenericInputHandler inputHandler;
        // Use this for initialization
        void Start()
        {
            this.inputHandler = this.GetComponent<GenericInputHandler>();
        }

        // Update is called once per frame
        void Update()
        {
            Vector3 inputDirection = Vector3.zero;
            // Capping the step at 0.1 s keeps a long frame stall from throwing the camera far.
            float realTime = Mathf.Clamp(Time.deltaTime, 0, 0.1f);
            if(MenuState.CurrentMenuState != MenuState.TABGMenuState.Options)
            {
                inputDirection = this.inputHandler.inputDirection;
                if (this.inputHandler.shift)
                {
                    inputDirection *= 5f;
                }
            }
            Vector3 targetVelocity = (transform.forward * inputDirection.z + transform.right * inputDirection.x + Vector3.up * inputDirection.y);
            velocity += targetVelocity * realTime;
            // Drag is applied once per frame, so with drag 0.85 and input held, velocity settles
            // near input times deltaTime times 5.7.
            velocity *= drag;

            transform.position += velocity * realTime * movementMultiplier * 50f;
        }
    }
}
