/*
 * Quits the application; in the Unity editor Application.Quit has no effect.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
