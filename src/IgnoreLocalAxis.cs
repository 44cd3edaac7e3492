using UnityEngine;

public class IgnoreLocalAxis : MonoBehaviour
{
    public bool ignoreX = true;
    public bool ignoreY;
    public bool ignoreZ = true;

    private void LateUpdate()
    {
        Vector3 euler = transform.eulerAngles;
        if (ignoreX)
        {
            euler.x = 0f;
        }
        if (ignoreY)
        {
            euler.y = 0f;
        }
        if (ignoreZ)
        {
            euler.z = 0f;
        }
        transform.rotation = Quaternion.Euler(euler);
    }
}
