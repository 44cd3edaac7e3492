/*
 * Each LateUpdate writes a depth-of-field focus distance into the shared profile: 0 in the Options
 * and Invite menus, 3.3 otherwise. The settings are read, modified and assigned back as a whole.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class MenuPostProcessing : MonoBehaviour
{
    public PostProcessingProfile profile;

    float defaultBlurDistance;
    
    void Start()
    {
        defaultBlurDistance = 3.3f;
    }

    private void LateUpdate()
    {
        float v = defaultBlurDistance;
        if (MenuState.CurrentMenuState == MenuState.TABGMenuState.Options || MenuState.CurrentMenuState == MenuState.TABGMenuState.Invite)
        {
            v = 0;
        }

        var s = profile.depthOfField.settings;
        s.focusDistance = v;
        profile.depthOfField.settings = s;
    }
}
