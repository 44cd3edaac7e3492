/*
 * Erases props along the view ray while the right mouse button is used. On the press frame it
 * deletes the single object hit within 500 units. On later held frames it deletes each object
 * within a sphere around the hit point at random.
 */
using UnityEngine;
namespace PhysicsDressingSystem
{
    public class PDSRemove : MonoBehaviour
    {
        private PhysicsDressingSystem pds;
        float counter;
        public AnimationCurve strengthCurve;
        // Use this for initialization
        void Start()
        {
            pds = GetComponent<PhysicsDressingSystem>();
        }

        // Update is called once per frame
        void Update()
        {
            if(MenuState.CurrentMenuState == MenuState.TABGMenuState.Options)
            {
                return;
            }
            // The curve output is read as a percentage, so a value of 30 gives each collider a 30%
            // chance of deletion per frame.
            float strength = strengthCurve.Evaluate(PDSOptions.eraserStrength) / 100f;
            RaycastHit hit;
            Ray ray = new Ray(transform.position, transform.forward);
            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                Physics.Raycast(ray, out hit, 500);
                if (hit.transform)
                {
                    pds.DeleteObject(hit.transform.gameObject);
                }
            }
            else if (Input.GetKey(KeyCode.Mouse1))
            {
                Physics.Raycast(ray, out hit, 500);
                if (hit.transform)
                {

                    // The sphere radius is eraserSize times 0.05, so size 20 gives a radius of 1
                    // unit.
                    Collider[] cols = Physics.OverlapSphere(hit.point, PDSOptions.eraserSize * 0.05f);
                    foreach (Collider col in cols)
                    {
                        if (UnityEngine.Random.value < strength)
                        {
                            pds.DeleteObject(col.gameObject);
                        }
                    }
                }
            }
        }
    }
}
