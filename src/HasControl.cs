/*
 * Holds whether this object has control and whether it shows visuals, and turns objectsToRemove on
 * while either flag is true.
 */
using UnityEngine;

public class HasControl : MonoBehaviour
{
    public bool isDummy;

    public bool hasControl = true;
    public bool hasVisualControl = true;
    public GameObject[] objectsToRemove;

    private void Awake()
    {
        // The starting visual flag always copies hasControl, whatever the inspector value is.
        hasVisualControl = hasControl;

        UpdateControl();
    }

    private void UpdateControl()
    {
        foreach (GameObject obj in objectsToRemove)
        {
            obj.SetActive(hasControl || hasVisualControl);
        }
    }

    /// <summary>
    /// Gaining control forces visual control on, while losing control leaves it as it was. For
    /// example, false with visuals still true keeps the objects active.
    /// </summary>
    public void ChangeControl(bool control)
    {
        hasControl = control;
        if(control)
        {
            hasVisualControl = control;
        }

        UpdateControl();
    }

    public void ChangeVisualControl(bool control)
    {
        hasVisualControl = control;

        UpdateControl();
    }
}
