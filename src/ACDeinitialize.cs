/*
 * Singleton component whose Awake only runs the base Singleton setup.
 */
using UnityEngine;

public class ACDeinitialize : Singleton<ACDeinitialize>
{
    protected override void Awake()
    {
        base.Awake();
    }

    void Update()
    {
        
    }

    private void OnApplicationQuit()
    {
    }
}
