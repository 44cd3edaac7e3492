/*
 * Forwards RemovePhysics to the shared PhysicsDressingSystem.Instance.
 */
using UnityEngine;


namespace PhysicsDressingSystem
{
    public class RemoveAllPhysics : MonoBehaviour
    {
        public void RemovePhysics()
        {
            PhysicsDressingSystem.Instance.RemovePhysics();
        }
    }
}
