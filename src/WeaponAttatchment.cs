/*
 * Turns a loose pickup into an add-on fixed to a weapon. Attatch removes the pickup and rigidbody,
 * snaps the add-on to the parent with a set scale, switches the local-only objects and scripts,
 * and asks the root Gun to scan for attachments again.
 */
using UnityEngine;

public class WeaponAttatchment : MonoBehaviour
{
    public TABGWeapon.AttatchSlot m_attatchSlot;

    private Pickup m_pickup;
    private Rigidbody m_rigidbody;
    [SerializeField]
    private GameObject[] onlyLocalActive = new GameObject[] { };
    [SerializeField]
    private MonoBehaviour[] onlyLocalActiveScripts = new MonoBehaviour[] { };
    public Vector3 attatchedLocalScale = Vector3.one;
    private void Awake()
    {
        m_pickup = GetComponent<Pickup>();
        m_rigidbody = GetComponent<Rigidbody>();
    }

    public void Attatch(Transform parent, bool active = false)
    {
        Destroy(m_pickup);
        // Without its own Rigidbody, the add-on follows the parent instead of simulating on its
        // own.
        Destroy(m_rigidbody);

        Rigidbody rootRB = parent.root.GetComponent<Rigidbody>();
        // The root's center of mass is read before reparenting and written back afterwards, so the
        // new part does not move the weapon's balance.
        Vector3 rootCenter = Vector3.zero;
        if (rootRB)
        {            
            rootCenter = rootRB.centerOfMass;
        }
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = attatchedLocalScale;

        // Listed objects and scripts are on only when active is true, and turned off otherwise.
        for (int i = 0; i < onlyLocalActive.Length; i++)
        {
            onlyLocalActive[i].SetActive(active);
        }
        for (int i = 0; i < onlyLocalActiveScripts.Length; i++)
        {
            onlyLocalActiveScripts[i].enabled = active;
        }

        Gun gun = transform.root.GetComponent<Gun>();
        if (gun)
        {
            gun.LookForAttachments();
        }
        if (rootRB)
        {
            rootRB.centerOfMass = rootCenter;
        }
    }
}
