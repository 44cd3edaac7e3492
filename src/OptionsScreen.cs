/*
 * Tracks the fullscreen choice from the OptionsButton on this object. Index 0 means windowed and
 * any other index means fullscreen. It starts as fullscreen until the button reports a value, and
 * OptionsApplyScreen reads it when settings are applied.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsScreen : MonoBehaviour
{
    bool m_currentFullscreen = true;
    void Start()
    {
        OptionsButton button = GetComponent<OptionsButton>();

        button.OnValueChangedE += (int resIndex) =>
        {
            switch (resIndex)
            {
                case 0:
                    m_currentFullscreen = false;
                    break;
                default:
                    m_currentFullscreen = true;
                    break;
            }
        };
    }
    public bool CurrentFullscreen
    {
        get
        {
            return m_currentFullscreen;
        }
    }
}
