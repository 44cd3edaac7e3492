/*
 * Stores a ground position that outside code can read or set. RaycastGround refreshes it by
 * casting downward.
 */
using UnityEngine;

public class Hip : MonoBehaviour
{
    [SerializeField] private LayerMask m_groundMask;

    private Vector3 m_groundPosition;

    public Vector3 GroundPosition
    {
        get { return m_groundPosition; }
        set { m_groundPosition = value; }
    }

    void Start ()
    {
		
	}

    private void RaycastGround()
    {
        Ray ray = new Ray(transform.position, -Vector3.up);
        RaycastHit hit;
        // The ray reaches 10 units down against m_groundMask. When nothing is hit, the previous
        // ground position stays.
        if(Physics.Raycast(ray, out hit, 10f,(int)m_groundMask))
        {
            m_groundPosition = hit.point;
            
        }
    }
}
