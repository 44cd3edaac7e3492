/*
 * Each LateUpdate, after the frame's movement, places this object at the mean position of
 * transforms plus offset turned by the RotationTarget's rotation. It needs at least one transform
 * in the array.
 */
using UnityEngine;

public class AvaragePosition : MonoBehaviour
{
    public Transform[] transforms;
    private Transform rotationHelper;
    public Vector3 offset;

    private void Start()
    {
        rotationHelper = transform.root.GetComponentInChildren<RotationTarget>().transform;
    }

    private void LateUpdate()
    {
        var avragePos = Vector3.zero;
        for (var i = 0; i < transforms.Length; i++) avragePos += transforms[i].position;

        avragePos /= transforms.Length;

        transform.position = avragePos + rotationHelper.TransformDirection(offset);
    }
}
