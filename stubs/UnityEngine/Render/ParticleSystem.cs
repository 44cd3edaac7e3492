// Stand-in for the Unity engine (UnityEngine): ParticleSystem play state and the module settings callers read and write.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool m_playing;
        private float m_startSizeMin = 1f;
        private float m_startSizeMax = 1f;
        private MinMaxCurve m_rateOverTime = 10f;

        public bool isPlaying
        {
            get { return m_playing; }
        }

        // Counts Play calls, so callers can see an effect was fired.
        public int playCount { get; private set; }

        // Modules are views onto the system: writing through a copy changes the system, as in the engine.
        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Affected(withChildren))
            {
                system.m_playing = true;
                system.playCount++;
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Affected(withChildren))
            {
                system.m_playing = false;
            }
        }

        private ParticleSystem[] Affected(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
        }

        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                constantMin = constant;
                constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

            public float constant
            {
                get { return constantMax; }
                set
                {
                    constantMin = value;
                    constantMax = value;
                }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system)
            {
                m_system = system;
            }

            public MinMaxCurve startSize
            {
                get { return new MinMaxCurve(m_system.m_startSizeMin, m_system.m_startSizeMax); }
                set
                {
                    m_system.m_startSizeMin = value.constantMin;
                    m_system.m_startSizeMax = value.constantMax;
                }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_system;

            internal EmissionModule(ParticleSystem system)
            {
                m_system = system;
            }

            public MinMaxCurve rateOverTime
            {
                get { return m_system.m_rateOverTime; }
                set { m_system.m_rateOverTime = value; }
            }
        }
    }
}
