/*
 * Watches a spawned prop. Below y = -100 the prop is deleted through the system, and once it
 * settles this calls Stop on every PDSO modifier on the same object, then disables itself so Stop
 * runs only once.
 */
using UnityEngine;

namespace PhysicsDressingSystem
{
    public class PDSOBJ : MonoBehaviour
    {

        public GameObject prefabObject;
        public int layer;
        public Rigidbody rig;
        private PDSO[] objectModifiers;
        private float life = 0;
        // Use this for initialization
        void Start()
        {
            objectModifiers = GetComponents<PDSO>();
            rig = GetComponent<Rigidbody>();
        }

        // Update is called once per frame
        void Update()
        {
            life += Time.deltaTime;
            if (transform.position.y < -100)
            {
                PhysicsDressingSystem.Instance.DeleteObject(this.gameObject);
            }

            if (rig)
            {
                // Settled means sleeping, or both speeds under 0.5 once the first second of life
                // has passed.
                if (rig.IsSleeping() || (rig.angularVelocity.magnitude < 0.5f && rig.velocity.magnitude < 0.5f && life > 1f))
                {
                    foreach (PDSO pdso in objectModifiers)
                    {
                        pdso.Stop();
                    }
                    enabled = false;
                }
            }
        }
    }
}
