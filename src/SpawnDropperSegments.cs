/*
 * On Awake, builds a chain of segments behind the tagged base from the base's WormSegment, with
 * each segment following the one before it.
 */
using UnityEngine;
public class SpawnDropperSegments : MonoBehaviour
{
    public int   m_nrOfSegments = 10;
    public float m_floatDistance = 25f;

    GameObject   m_prefSegment;
    GameObject[] m_segments;
    Transform    m_base;

    void Awake()
    {
        m_base = GetComponentInChildren<DropperBaseTag>().transform;
        m_prefSegment = m_base.GetComponentInChildren<WormSegment>().gameObject;

        SpawnSegments();
    }

    void RemoveChair()
    {
    }

    void SpawnSegments()
    {
        m_segments = new GameObject[m_nrOfSegments];
        for (int i = 0; i < m_nrOfSegments; i++)
        {
            GameObject go;
            // Index 3 uses the template itself and keeps its Seat, while every other index is a
            // clone with its Seat destroyed. With 3 or fewer segments the template is never
            // placed.
            if (i != 3)
            {
                go = GameObject.Instantiate(m_prefSegment);
                GameObject.Destroy(go.GetComponentInChildren<Seat>());
            }
            else
            {
                go = m_prefSegment;
            }

            m_segments[i] = go;

            // Each segment sits i × m_floatDistance behind the base, so with 25, index 2 is 50
            // units back.
            go.transform.position = m_base.transform.position + (m_base.transform.forward * m_floatDistance * -1) * i;
            go.transform.rotation = m_base.transform.rotation;
            go.transform.parent = m_base;

            if (i != 0)
            {
                go.GetComponentInChildren<FollowUpNormal>().target = m_segments[i - 1].GetComponentInChildren<FollowUpNormal>().transform;
            }
        }
    }

    void Update()
    {
        
    }
}
