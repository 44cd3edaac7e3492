/*
 * Shows and unlocks the cursor every time this object becomes enabled.
 */
using UnityEngine;

public class MouseOnEnable : MonoBehaviour
{

    private void OnEnable()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }
}
