// Stand-in for the Post-Processing Stack v1 package (UnityEngine.PostProcessing): profiles of effect settings, no image effects.
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public abstract class PostProcessingModel
    {
        public bool enabled { get; set; }
    }

    [Serializable]
    public class ColorGradingModel : PostProcessingModel
    {
        [Serializable]
        public struct BasicSettings
        {
            public float postExposure;
            public float saturation;
        }

        [Serializable]
        public struct Settings
        {
            public BasicSettings basic;
        }

        public Settings settings { get; set; } = new Settings { basic = new BasicSettings { postExposure = 0f, saturation = 1f } };
    }

    [Serializable]
    public class DepthOfFieldModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public float focusDistance;
        }

        public Settings settings { get; set; } = new Settings { focusDistance = 10f };
    }

    [Serializable]
    public class VignetteModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public Color color;
        }

        public Settings settings { get; set; } = new Settings { color = new Color(0f, 0f, 0f, 1f) };
    }

    [Serializable]
    public class ChromaticAberrationModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public float intensity;
        }

        public Settings settings { get; set; } = new Settings { intensity = 0.1f };
    }

    [Serializable]
    public class MotionBlurModel : PostProcessingModel
    {
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
        public VignetteModel vignette = new VignetteModel();
        public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
        public MotionBlurModel motionBlur = new MotionBlurModel();
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
