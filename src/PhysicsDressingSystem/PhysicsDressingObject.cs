/*
 * Inspector-editable entry naming one prefab a layer can spawn.
 */
using UnityEngine;
namespace PhysicsDressingSystem
{
    [System.Serializable]
    public class PhysicsDressingObject
    {
        public GameObject objectToSpawn;
    }
}
