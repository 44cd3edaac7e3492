/*
 * Spawns random prefabs from the selected layer as physics objects and tracks them so they can be
 * deleted or stripped of physics later. Instance finds the scene's component lazily. Number keys
 * pick the current layer. SpawnObjects runs a fixed sequence on each spawn: make sure the object
 * has a Rigidbody, scale it, parent it, push it, add the collision checker, set drag and convex
 * colliders, tag it with PDSOBJ and register it in allObjects. DeleteObject and RemovePhysics act
 * only on that registry.
 */
using UnityEngine;

namespace PhysicsDressingSystem
{
    public class PhysicsDressingSystem : MonoBehaviour
    {
        /// <summary>
        /// Each layer supplies the prefab pool, killOnTerrain and the effect settings that
        /// AddEffects reads.
        /// </summary>
        public PhysicsDressingLayer[] layers;
        public int selectedLayer;

        [HideInInspector]
        public System.Collections.Generic.List<PDSOBJ> allObjects = new System.Collections.Generic.List<PDSOBJ>();
        /// <summary>
        /// Created in Start, so SpawnObjects must not run before Start or parenting throws.
        /// </summary>
        private GameObject rootObject;
        private static PhysicsDressingSystem instance;

        public static PhysicsDressingSystem Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<PhysicsDressingSystem>();
                }
                return instance;
            }
        }

        void Start()
        {
            rootObject = new GameObject("RootObject");
        }

        private void Update()
        {
            // KeyCode.Alpha1 + i covers Alpha1 to Alpha9, so pressing 3 selects layer index 2.
            for(int i = 0; i < 9; i++)
            {
                if(Input.GetKeyDown((KeyCode)((int)KeyCode.Alpha1 + i)))
                {
                    SetLayer(i);
                }
            }
        }

        private void SetLayer(int layer = 0)
        {
            // An index past the end is ignored and the current selection stays.
            if (layer >= layers.Length) return;
            selectedLayer = layer;
        }


        public GameObject SpawnObjects(Vector3 spawnPos, Quaternion spawnRot, Vector3 force, int layer, bool recursiveSpawn = false)
        {
            GameObject selectedObject = null;
            // The int overload of Random.Range excludes its max, so every prefab can be picked. An
            // empty objects array throws here.
            selectedObject = layers[layer].objects[Random.Range(0, layers[layer].objects.Length)].objectToSpawn;

            GameObject spawnedObj = Instantiate(selectedObject, spawnPos, spawnRot);
            Rigidbody rig = spawnedObj.GetComponent<Rigidbody>();
            // A Rigidbody with mass 10 is added only when the prefab has none. An existing one
            // keeps its own mass.
            if(!rig)
            {
                Rigidbody rigg = spawnedObj.AddComponent<Rigidbody>();
                rigg.mass = 10f;
            }

            // Both bounds are divided by 50, so minScale 25 and maxScale 100 multiply the prefab's
            // scale by a random factor from 0.5 to 2.
            spawnedObj.transform.localScale *= Random.Range(PDSOptions.minScale / 50, PDSOptions.maxScale / 50);
            spawnedObj.transform.parent = rootObject.transform;

            Rigidbody r = spawnedObj.GetComponent<Rigidbody>();
            // VelocityChange ignores mass, so force is the velocity added directly.
            r.AddForce(force, ForceMode.VelocityChange);

            PDSOCollisionChecker col = r.gameObject.AddComponent<PDSOCollisionChecker>();
            if (layers[layer].killOnTerrain) col.killOnTerrain = true;

            // When dragWhen is 1, the drag goes to the checker's targetDrag and is not applied
            // now. Otherwise linear and angular drag are both set to 30% of objectDrag at once.
            if (PDSOptions.dragWhen == 1)
            {
                col.targetDrag = PDSOptions.objectDrag * 0.3f;
            }
            else
            {
                r.drag = PDSOptions.objectDrag * 0.3f;
                r.angularDrag = PDSOptions.objectDrag * 0.3f;
                col.targetDrag = r.drag;
            }

            MeshCollider[] cols = spawnedObj.GetComponentsInChildren<MeshCollider>();
            // Unity needs convex mesh colliders on a non-kinematic Rigidbody, so every child mesh
            // collider is made convex.
            for(int i = 0; i < cols.Length; i++) {if(cols[i].convex == false) cols[i].convex = true; }

            PDSOBJ obj = spawnedObj.AddComponent<PDSOBJ>();
            obj.prefabObject = selectedObject;
            obj.layer = layer;

            allObjects.Add(obj);

            // Passing true skips AddEffects, so the object gets only physics, the checker and
            // PDSOBJ.
            if (recursiveSpawn == false) AddEffects(spawnedObj, layer);
            return spawnedObj;
        }

        /// <summary>
        /// Each nonzero layer setting adds one component and copies that setting into it. Zero
        /// means the effect is off.
        /// </summary>
        private void AddEffects(GameObject obj, int layer) // Special Effects
        {
            PhysicsDressingLayer l = layers[layer];
            if(l.rooting != 0)
            {
                PDSORoot r = obj.AddComponent<PDSORoot>();
                r.rootHeight = l.rooting;
            }
            if(l.clustering != 0)
            {
                PDSOCluster c = obj.AddComponent<PDSOCluster>();
                c.spawns = l.clustering;
            }
            if(l.lookUpForce != 0)
            {
                PDSOLookUp s = obj.AddComponent<PDSOLookUp>();
                s.force = l.lookUpForce;
            }
        }

        public void DeleteObject(GameObject objectToDelete)
        {
            PDSOBJ p = objectToDelete.GetComponent<PDSOBJ>();
            if(!p) return;

            // A PDSOBJ that isn't in the registry leaves its object alive.
            if(allObjects.Contains(p))
            {
                allObjects.Remove(p);
                Destroy(objectToDelete);
            }
        }

        public void RemovePhysics()
        {
            for(int i = 0; i < allObjects.Count; i++)
            {
                // Entries whose objects were destroyed elsewhere compare equal to null and are
                // skipped. They are never removed from the list.
                if(allObjects[i] == null) continue;
                if(allObjects[i].rig)
                {
                    Destroy(allObjects[i].rig);
                }
            }
        }
    }
}
