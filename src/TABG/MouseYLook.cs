/*
 * Turns vertical mouse or gamepad aim into a pitch on this transform, clamped to ±85 degrees. It
 * skips input when the player lacks control (outside god camera), is dead or is in UI. In god
 * camera mode, input feeds a velocity that FixedUpdate damps, so the view drifts instead of
 * tracking the input directly.
 */
using UnityEngine;

namespace TABG
{
    public class MouseYLook : MonoBehaviour
    {
        private float sensY = 1f;
        public float rotation;
        public bool isGodCam;

        private HasControl hasControl;
        private PlayerDeath death;

        private float rotationVelocity;
        private CameraMovement camMove;

        TABGInput.PlayerActions m_PlayerActions;

        void Start()
        {
            hasControl = transform.root.GetComponent<HasControl>();
            camMove = GetComponentInParent<CameraMovement>();
            death = GetComponentInParent<PlayerDeath>();

            m_PlayerActions = TABGInput.PlayerActions.Instance;
        }

        void Update()
        {
            if (hasControl && !hasControl.hasControl && !isGodCam)
            {
                return;
            }

            if (death && death.dead)
            {
                return;
            }

            if (Player.localPlayer && Player.localPlayer.m_inUI)
            {
                return;
            }
 
            
            if (!camMove)
            {
                sensY = 0.7f * OptionsHolder.SensitivityY;
            }
            else
            {
                // Sensitivity scales with ADS field of view: SensitivityY 1 and ADSFOV 50 give 0.7
                // * 50^0.8 / 25, about 0.64.
                sensY = 0.7f * ((OptionsHolder.SensitivityY * Mathf.Pow(camMove.ADSFOV, 0.8f)) / 25);
            }
            if (isGodCam)
            {
                rotationVelocity += -Input.GetAxis("Mouse Y") * sensY * 5;
                rotation += rotationVelocity * Time.deltaTime;
            }
            else
            {
                if (m_PlayerActions.LastInputType == InControl.BindingSourceType.DeviceBindingSource)
                {
                    // Controller bindings get 1.5 times the sensitivity.
                    sensY *= 1.5f;
                }
                rotation += (-m_PlayerActions.Aim.Value.y) * sensY;
            }
            rotation = Mathf.Clamp(rotation, -85f, 85f);
            transform.localRotation = Quaternion.Euler(rotation, transform.localRotation.eulerAngles.y, transform.localRotation.eulerAngles.z);
        }

        void FixedUpdate()
        {
            // The velocity loses 10% per physics step, so god camera drift fades once input stops.
            rotationVelocity *= 0.9f;
        }
    }
}
