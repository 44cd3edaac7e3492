/*
 * Both Unity hooks have empty bodies, so attaching this component changes nothing.
 */
using UnityEngine;

public class PlaneCam : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
