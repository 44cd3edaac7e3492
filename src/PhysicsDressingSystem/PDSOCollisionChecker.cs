/*
 * Reacts only to hits against colliders that have no rigidbody, so contact with other props is
 * ignored. The first such hit switches the prop's drag and angular drag to targetDrag, and later
 * hits leave them alone. If killOnTerrain is set and the collider is on layer 12, the prop is
 * deleted.
 */
using UnityEngine;

namespace PhysicsDressingSystem
{
    public class PDSOCollisionChecker : MonoBehaviour
    {
        public float targetDrag;
        Rigidbody rig;
        public bool killOnTerrain;
        bool hasSetDrag = false;
        // Use this for initialization
        void Start()
        {
            rig = GetComponent<Rigidbody>();
        }

        // Update is called once per frame
        void Update()
        {

        }
        void OnCollisionEnter(Collision collision)
        {
            if (collision.rigidbody)
            {
                return;
            }
            if (!hasSetDrag)
            {
                rig.drag = targetDrag;
                rig.angularDrag = targetDrag;
                hasSetDrag = true;
            }
            if (killOnTerrain && collision.gameObject.layer == 12)
            {
                PhysicsDressingSystem.Instance.DeleteObject(this.gameObject);
            }
        }
    }
}
