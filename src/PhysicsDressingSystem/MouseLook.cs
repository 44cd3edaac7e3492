/*
 * Turns the object from mouse movement. It keeps a yaw in x and a pitch in y, in degrees, and
 * writes both as local Euler angles each frame, with pitch clamped to plus or minus 90.
 */
using UnityEngine;

namespace PhysicsDressingSystem
{
    public class MouseLook : MonoBehaviour
    {
        float y, x;
        float yVel, xVel;
        public bool superSmooth;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if(MenuState.CurrentMenuState == MenuState.TABGMenuState.Options)
            {
                return;
            }
            if (!superSmooth)
            { 
                y += -Input.GetAxis("Mouse Y");
                y = Mathf.Clamp(y, -90, 90);
                x += Input.GetAxis("Mouse X");
            }
            else
            {
                // In smooth mode the mouse feeds angular velocities that lose 5% per frame, so the
                // view keeps drifting briefly after the mouse stops.
                yVel += -Input.GetAxis("Mouse Y") * 0.01f;
                y = Mathf.Clamp(y, -90, 90);
                xVel += Input.GetAxis("Mouse X") * 0.01f;


                yVel *= 0.95f;
                xVel *= 0.95f;

                y += yVel;
                y = Mathf.Clamp(y, -90, 90);
                x += xVel;
            }
            transform.localEulerAngles = new Vector3(y, x, 0);
        }
    }
}
