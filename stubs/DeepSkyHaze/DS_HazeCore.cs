// Stand-in for DeepSky Haze (DeepSky.Haze.DS_HazeCore): keeps the time of day it is given; no haze is drawn.
using UnityEngine;

namespace DeepSky.Haze
{
    public class DS_HazeCore : MonoBehaviour
    {
        private float m_Time;

        // The library keeps the time of day in 0..1.
        public float Time
        {
            get { return m_Time; }
            set { m_Time = Mathf.Clamp01(value); }
        }
    }
}
