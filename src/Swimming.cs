using UnityEngine;
using ZenvaTro;

public class Swimming : MonoBehaviour
{
    public bool isSwimming;
    public float waterLevel = -1000f;
    public float hipDepth = 0.2f;

    private Transform m_hip;

    private void Start()
    {
        Hip hip = GetComponentInChildren<Hip>();
        if (hip)
        {
            m_hip = hip.transform;
        }
    }

    private void FixedUpdate()
    {
        if (!m_hip)
        {
            isSwimming = false;
            return;
        }
        isSwimming = m_hip.position.y < GetWaterLine() - hipDepth;
    }

    private float GetWaterLine()
    {
        OceanManager ocean = OceanManager.Instance;
        if (ocean)
        {
            return ocean.transform.position.y;
        }
        return waterLevel;
    }
}
