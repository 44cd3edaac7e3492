/*
 * Applies the choices held by the resolution, screen-mode and display components. It changes
 * fullscreen only if it differs, stores the monitor index under UnitySelectMonitor, then sets
 * resolution and refresh rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsApplyScreen : MonoBehaviour
{
    [SerializeField]
    OptionsResolution m_resolution;
    [SerializeField]
    OptionsScreen m_screen;
    [SerializeField]
    OptionsDisplay m_display;
    public void ApplySettings()
    {
        if(Screen.fullScreen != m_screen.CurrentFullscreen)
            Screen.fullScreen = m_screen.CurrentFullscreen;
        PlayerPrefs.SetInt("UnitySelectMonitor", m_display.CurrentDisplayIndex);
        Resolution a = m_resolution.CurrentResolution;
        Screen.SetResolution(a.width, a.height, m_screen.CurrentFullscreen, a.refreshRate);
    }
}
