/*
 * Chooses the camera's post-processing profile every frame. Below a fixed height the water profile
 * wins; otherwise the profile named by targetProfile is used. SetDefaultPost and SetUIPost change
 * the target and apply it at once, and they need Start to have cached the PostProcessingBehaviour.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
public class PlayerCamera : MonoBehaviour
{
    public enum PostProfiles { Default, UI }
    public PostProfiles targetProfile;

    private PostProcessingBehaviour m_postProcessingBehaviour;

    [SerializeField]
    private PostProcessingProfile defaultPost;
    [SerializeField]
    private PostProcessingProfile uiPost;
    [SerializeField]
    private PostProcessingProfile waterPost;

    private Transform mainCam;

    void Start()
    {
        m_postProcessingBehaviour = GetComponent<PostProcessingBehaviour>();

        // Changes the default profile object itself, so motion blur is also off for anything else
        // that uses it.
        defaultPost.motionBlur.enabled = false;
    }

    void Update()
    {
        // Any height under 109.01 forces the water profile: y 109.0 does, while 109.02 does not.
        // Each branch assigns a profile only when it differs from the current one.
        if (transform.position.y < 109.01f)
        {
            if (m_postProcessingBehaviour.profile != waterPost)
            {
                m_postProcessingBehaviour.profile = waterPost;
            }
        }
        else
        {
            if (targetProfile == PostProfiles.Default && m_postProcessingBehaviour.profile != defaultPost)
            {
                m_postProcessingBehaviour.profile = defaultPost;
            }
            if (targetProfile == PostProfiles.UI && m_postProcessingBehaviour.profile != uiPost)
            {
                m_postProcessingBehaviour.profile = uiPost;
            }
        }

    }

    public void SetDefaultPost()
    {
        targetProfile = PostProfiles.Default;
        m_postProcessingBehaviour.profile = defaultPost;
    }

    public void SetUIPost()
    {
        targetProfile = PostProfiles.UI;
        m_postProcessingBehaviour.profile = uiPost;
    }


}
