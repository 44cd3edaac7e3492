/*
 * Decides each frame whether the cursor is shown and free, or hidden and locked. In scene 0 it is
 * shown unless a timed hide is running. Elsewhere it is shown only while the local player is in UI
 * or the minimap is open. SetMouse writes Cursor state only when it differs from the wanted state.
 */
using Landfall.Network;
using UnityEngine;

public class CursorManager : Singleton<CursorManager>
{
    private float m_counter;

    private float m_hideForSec;

    private bool m_forceHideInMenu;

    private void Start()
    {
    }

    /// <summary>
    /// Restarts the hide timer; sec 2 hides the menu cursor until 2 unscaled seconds have passed.
    /// </summary>
    public void HideMainMenuMouseForSecounds(float sec)
    {
        this.m_hideForSec = sec;
        this.m_counter = 0f;
        this.m_forceHideInMenu = true;
    }

    private void UpdateCounter()
    {
        if (!this.m_forceHideInMenu)
        {
            return;
        }
        // Unscaled time keeps the timer running while time scale is zero.
        this.m_counter += Time.unscaledDeltaTime;
        if (this.m_counter > this.m_hideForSec)
        {
            this.m_forceHideInMenu = false;
        }
    }

    private void Update()
    {
        // Outside scene 0 with no local player, the cursor stays hidden.
        bool on = false;
        this.UpdateCounter();
        if (Application.loadedLevel == 0)
        {
            on = !this.m_forceHideInMenu;
        }
        else if (Player.localPlayer)
        {
            if (Player.localPlayer.m_inUI)
            {
                on = true;
            }
            else if (MapHandler.isMiniMap)
            {
                on = true;
            }
        }
        this.SetMouse(on);
    }

    private void SetMouse(bool on)
    {
        if (on)
        {
            if (!Cursor.visible || Cursor.lockState == CursorLockMode.Locked)
            {
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            }
        }
        else if (Cursor.visible || Cursor.lockState == CursorLockMode.None)
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
    }
}
