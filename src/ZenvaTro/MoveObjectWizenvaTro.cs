/*
 * Makes an object ride the ocean surface around its start point. Each frame it samples the
 * wave-displaced position at that point and at two points 0.1 units along x and z, and builds a
 * surface normal from them. It then SmoothDamps both position and normal over _smoothingTime and
 * tilts the original rotation by the smoothed normal. A registered OceanManager is required.
 */
using UnityEngine;

namespace ZenvaTro
{
    public class MoveObjectWizenvaTro : MonoBehaviour
    {
        Vector3 _origin;
        Quaternion _originalRotation;
        Vector3 _smoothedNormal;
        Vector3 _smoothedPosition;

        Vector3 _normalVelocity;
        Vector3 _positionVelocity;

        [SerializeField]
        float _waveMovementFactor = 1f;
        [SerializeField]
        float _smoothingTime = 1f;

        void Start()
        {
            _origin = transform.position;
            _originalRotation = transform.rotation;

            _smoothedNormal = Vector3.up;
            _smoothedPosition = transform.position;
        }

        void Update()
        {
            // Samples at the start point, not the current position, so waves move the object
            // around that point without carrying it away.
            Vector3 position = _origin;

            Vector3 gerstnerCenterPos = Singleton<OceanManager>.Instance.GetGerstnerPositon(position);

            Vector3 one = (Singleton<OceanManager>.Instance.GetGerstnerPositon(position + new Vector3(0.1f, 0, 0)) - gerstnerCenterPos).normalized;
            // On flat water one is (1, 0, 0) and two is (0, 0, 1), so Cross(two, one) is (0, 1, 0)
            // and the normal points up; reversing the operands points it down.
            Vector3 two = (Singleton<OceanManager>.Instance.GetGerstnerPositon(position + new Vector3(0, 0, 0.1f)) - gerstnerCenterPos).normalized;

            _smoothedPosition = Vector3.SmoothDamp(_smoothedPosition, gerstnerCenterPos, ref _positionVelocity, _smoothingTime);
            transform.position = _smoothedPosition;
            
            // Lerp normal if too much wave movement.
            Vector3 newNormal = Vector3.Cross(two, one).normalized;
            // Vector3.Lerp clamps the factor: 0 keeps the object upright, 1 uses the full wave
            // normal and 0.5 gives half of each.
            newNormal = Vector3.Lerp(Vector3.up, newNormal, _waveMovementFactor);

            _smoothedNormal = Vector3.SmoothDamp(_smoothedNormal, newNormal, ref _normalVelocity, _smoothingTime);

            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, _smoothedNormal);
            transform.rotation = rotation * _originalRotation;
        }
    }
}
