/*
 * Every frame, unlocks and shows the cursor while the menu state is Options, and locks and hides
 * it in any other state.
 */
using UnityEngine;
using UnityEngine.UI;
public class RemoveMouseWhenNotInOptions : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        if(MenuState.CurrentMenuState == MenuState.TABGMenuState.Options)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }
}
