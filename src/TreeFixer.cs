/*
 * An inspector button re-tilts each direct child. It keeps only the child's yaw, then rotates it
 * by a random unit axis scaled by m_BellCurve at a random value, in degrees.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class TreeFixer : MonoBehaviour
{

    public AnimationCurve m_BellCurve;
    public float degreeClamp = 5f;

    [Button("Fix!", Sirenix.OdinInspector.ButtonSizes.Small)]
    public void Fix()
    {
        // The loop variable hides the component's transform, so transform.transform here is the
        // child.
        foreach (Transform transform in this.transform)
        {
            Vector3 euler = transform.transform.rotation.eulerAngles;
            euler.x = 0;
            euler.z = 0;

            transform.transform.rotation = Quaternion.Euler(euler);

            transform.transform.Rotate(Random.onUnitSphere * m_BellCurve.Evaluate(Random.value));
        }
    }
}
