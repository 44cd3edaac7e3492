/*
 * Sprays props from the camera while the left mouse button is held, but only with spawn type 0
 * selected and the options menu closed. It launches at most one prop per 0.1 s, from one unit
 * ahead along the view.
 */
using UnityEngine;

namespace PhysicsDressingSystem
{
    public class PDSSpray : MonoBehaviour
    {
        private PhysicsDressingSystem pds;
        private float rate = 0.1f;
        /// <summary>
        /// Starting at 1 lets the first click fire at once.
        /// </summary>
        float counter = 1;
        float spread = 0.1f;
        // Use this for initialization
        void Start()
        {
            pds = GetComponent<PhysicsDressingSystem>();
        }

        // Update is called once per frame
        void Update()
        {
            if (PDSOptions.spawnType != 0)
            {
                return;
            }
            if(MenuState.CurrentMenuState == MenuState.TABGMenuState.Options)
            {
                return;
            }
            counter += Time.deltaTime;
            if (Input.GetKey(KeyCode.Mouse0) && counter > rate)
            {
                counter = 0;
                // A jitter of up to 0.1, added before normalizing, bends the launch direction by
                // about 6 degrees at most.
                pds.SpawnObjects(
                    transform.position + transform.forward, 
                    Random.rotation, 
                    ((transform.forward + Random.insideUnitSphere * spread).normalized * PDSOptions.sprayForce), 
                    pds.selectedLayer,
                    false);
            }
        }
    }
}
