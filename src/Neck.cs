/*
 * Has no behavior of its own: Start and Update are empty.
 */
using UnityEngine;

public class Neck : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }
}
