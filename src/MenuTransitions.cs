/*
 * Button handlers that switch MenuState.CurrentMenuState. Options, Invite and Escape first close
 * the inventory when the local player is in UI (or, for Options and Invite, when there is no local
 * player). Outside the main menu they then mark the local player as in UI, and GoToMain clears
 * that mark. m_isMainMenu decides whether the local player is touched at all.
 */
using UnityEngine;

public class MenuTransitions : MonoBehaviour
{
    [SerializeField]
    bool m_isMainMenu;

    public void GoToOptions()
    {
        if (!Player.localPlayer || Player.localPlayer.m_inUI)
        {
            InventoryUI.SetState(false);
        }

        MenuState.CurrentMenuState = MenuState.TABGMenuState.Options;

        if(!m_isMainMenu)
        {
            Player.localPlayer.m_inUI = true;
        }
    }

    public void GoToMain()
    {
        MenuState.CurrentMenuState = MenuState.TABGMenuState.Main;

        if (!m_isMainMenu)
        {
            Player.localPlayer.m_inUI = false;
        }
    }
    public void GoToInvite()
    {
        if(!Player.localPlayer || Player.localPlayer.m_inUI)
        {
            InventoryUI.SetState(false);
        }

        MenuState.CurrentMenuState = MenuState.TABGMenuState.Invite;

        if (!m_isMainMenu)
        {
            Player.localPlayer.m_inUI = true;
        }
    }

    public void GoToEscape()
    {
        if (Player.localPlayer.m_inUI)
        {
            InventoryUI.SetState(false);
        }

        MenuState.CurrentMenuState = MenuState.TABGMenuState.Escape;

        if (!m_isMainMenu)
        {
            Player.localPlayer.m_inUI = true;
        }
    }

    /// <summary>
    /// state is the enum's integer value: Main 0, Options 1, Invite 2, Escape 3. Choosing the
    /// current state again returns to Main; for example, 1 while in Options gives Main. The
    /// player's UI flag is left alone.
    /// </summary>
    public void ToggleState(int state)
    {
        if ((int)MenuState.CurrentMenuState == state)
        {
            MenuState.CurrentMenuState = MenuState.TABGMenuState.Main;
        }
        else
        {
            MenuState.CurrentMenuState = (MenuState.TABGMenuState)state;
        }
    }
}
