// Stand-in for Unity's Post Processing Stack v1 (UnityEngine.PostProcessing; not here): the behaviour
// holds a profile whose effect models keep their enabled flag and settings; nothing is rendered.
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public abstract class PostProcessingModel
    {
        public bool enabled { get; set; }
    }

    [Serializable]
    public class AmbientOcclusionModel : PostProcessingModel
    {
        /// <summary>
        /// Keeps only these fields and starts as all zeros, where the package's Settings has more
        /// fields and starts from its defaultSettings.
        /// </summary>
        [Serializable]
        public struct Settings
        {
            public float intensity;
            public float radius;
        }
        public Settings settings { get; set; }
    }

    [Serializable]
    public class DepthOfFieldModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public float focusDistance;
            public float aperture;
            public float focalLength;
        }
        public Settings settings { get; set; }
    }

    [Serializable]
    public class VignetteModel : PostProcessingModel { }

    [Serializable]
    public class ColorGradingModel : PostProcessingModel { }

    public class PostProcessingProfile : ScriptableObject
    {
        public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
        public VignetteModel vignette = new VignetteModel();
        public ColorGradingModel colorGrading = new ColorGradingModel();
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
