/*
 * Steers a snake toward the player. Start finds the player's hip and hands its rigidbody to
 * AddForceToTarget, and Update points GenericForceMovement from the head toward that hip.
 */
using UnityEngine;

public class SnakeAI : MonoBehaviour
{

    public Transform target;
    Transform head;
    GenericForceMovement movement;

    void Start()
    {
        movement = GetComponent<GenericForceMovement>();
        head = GetComponentInChildren<Head>().transform;
        target = FindObjectOfType<Player>().transform.root.GetComponentInChildren<Hip>().transform;

        GetComponent<AddForceToTarget>().target = target.GetComponent<Rigidbody>();
    }

    void Update()
    {
        movement.movementDirection = (target.transform.position - head.position).normalized;
    }
}
