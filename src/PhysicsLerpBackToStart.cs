/*
 * Has no behavior of its own: Start and Update are empty.
 */
using UnityEngine;

public class PhysicsLerpBackToStart : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
