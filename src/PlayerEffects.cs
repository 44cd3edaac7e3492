/*
 * Component whose Start and Update bodies are empty, so it does nothing.
 */
using UnityEngine;

public class PlayerEffects : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
