// Stand-in for the Unity engine (UnityEngine): lights, scene render settings and the animator (state only).
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        // The state most recently asked for by Play (there is no state machine to run it).
        public string playingState { get; private set; }

        public void Play(string stateName)
        {
            playingState = stateName;
        }
    }
}
