/*
 * Holds a PlayerDeath reference, but its per-frame update does nothing.
 */
using UnityEngine;


public class RestartIfDowned : MonoBehaviour
{
    public PlayerDeath death;


    // Update is called once per frame
    void Update()
    {
    }
}
