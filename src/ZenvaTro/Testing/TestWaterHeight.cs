/*
 * Keeps the object at its start x and z and, each frame, sets its y to the ocean surface height
 * sampled there.
 */
using UnityEngine;

namespace ZenvaTro.Testing
{
    public class TestWaterHeight : MonoBehaviour
    {
        Vector3 _origin;

        void Start()
        {
            _origin = transform.position;
        }

        void Update()
        {
            var newPos = _origin;
            newPos.y = Singleton<OceanManager>.Instance.GetWaterSurfaceHeight(_origin);

            transform.position = newPos;
        }
    }
}
