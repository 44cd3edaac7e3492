/*
 * Shared static menu state; for example, MapHandler blocks opening the map while it is Escape, and
 * MenuPostProcessing drops the blur in Options and Invite.
 */
using UnityEngine;

public class MenuState : MonoBehaviour
{
    public enum TABGMenuState
    {
        Main,
        Options,
        Invite,
        Escape,
    }

    public static TABGMenuState CurrentMenuState = TABGMenuState.Main;
}
