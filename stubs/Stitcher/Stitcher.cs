// Stand-in for Stitcher (Stitcher.Stitcher): copies a piece's skinned renderers onto the target character (the stand-in renderers have no bones to remap).
using System.Collections.Generic;
using UnityEngine;

namespace Stitcher
{
    public static class Stitcher
    {
        public static readonly List<string> Stitched = new List<string>();

        // One new object under the target per skinned renderer of the source.
        public static GameObject[] Stitch(GameObject sourceObj, GameObject targetObj, Dictionary<string, Transform> catalog)
        {
            List<GameObject> created = new List<GameObject>();
            foreach (SkinnedMeshRenderer source in sourceObj.GetComponentsInChildren<SkinnedMeshRenderer>(true))
            {
                GameObject go = new GameObject(source.gameObject.name);
                go.transform.SetParent(targetObj.transform, false);
                SkinnedMeshRenderer copy = go.AddComponent<SkinnedMeshRenderer>();
                copy.sharedMesh = source.sharedMesh;
                copy.sharedMaterials = source.sharedMaterials;
                copy.enabled = source.enabled;
                created.Add(go);
            }
            Stitched.Add(sourceObj.name + " -> " + targetObj.name);
            return created.ToArray();
        }
    }
}
