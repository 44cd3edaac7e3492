// Stand-in for HighlightingSystem (HighlightingSystem.Highlighter): records the highlight asked for; nothing is drawn.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        public bool IsOn { get; private set; }
        public Color OnColor { get; private set; }
        public int OnFrame { get; private set; } = -1;

        // "On" lasts for the frame it is asked in, as in the library.
        public void On(Color color)
        {
            IsOn = true;
            OnColor = color;
            OnFrame = Time.frameCount;
        }

        private void LateUpdate()
        {
            if (IsOn && OnFrame != Time.frameCount)
            {
                IsOn = false;
            }
        }
    }
}
