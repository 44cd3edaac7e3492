/*
 * Start and Update are empty, so this component does nothing.
 */
using UnityEngine;

public class TranscentionEye : MonoBehaviour
{
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}
