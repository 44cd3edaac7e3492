/*
 * Keeps an optional object on the character's torso after each frame's movement, and forwards Use
 * calls to a jetpack on the same object when there is one.
 */
using UnityEngine;

public class MovementArmor : MonoBehaviour {

    JetPack jetPack;

    public GameObject followTorso;
    Transform torso;

    void Start()
    {
        jetPack = GetComponent<JetPack>();
        // The search starts at the hierarchy root, so a Torso anywhere under the same character is
        // found.
        torso = transform.root.GetComponentInChildren<Torso>().transform;
    }

	void LateUpdate ()
    {
        if (followTorso)
        {
            followTorso.transform.position = torso.transform.position;
            followTorso.transform.rotation = torso.transform.rotation;
        }
	}

    public void Use(Rigidbody rig, Vector3 dir)
    {
        if (jetPack)
        {
            jetPack.Use(rig, dir);
        }
    }
}
