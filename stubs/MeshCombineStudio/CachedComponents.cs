// Stand-in for Mesh Combine Studio (MeshCombineStudio): CachedComponents, a component that caches its object's transform, mesh filter and renderer.
using UnityEngine;

namespace MeshCombineStudio
{
    public class CachedComponents : MonoBehaviour
    {
        public GameObject go;
        public Transform t;
        public MeshRenderer mr;
        public MeshFilter mf;

        private void Awake()
        {
            go = gameObject;
            t = transform;
            mr = GetComponent<MeshRenderer>();
            mf = GetComponent<MeshFilter>();
        }
    }
}
