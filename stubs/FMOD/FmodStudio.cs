// Stand-in for FMOD Studio (FMOD, FMOD.Studio): event instances that keep what they were told (state, parameters, position); no sound is made.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT
    {
        OK = 0,
        ERR_INVALID_HANDLE = 30,
        ERR_EVENT_NOTFOUND = 74,
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR velocity;
        public VECTOR forward;
        public VECTOR up;
    }
}

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING,
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    public struct EventInstance
    {
        internal class State
        {
            public string Path;
            public bool Playing;
            public bool Released;
            public float Volume = 1f;
            public int TimelineMs;
            public float StartedAt;
            public ATTRIBUTES_3D Attributes;
            public Transform AttachedTo;
            public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
        }

        internal State m_State;

        internal EventInstance(string path)
        {
            m_State = new State();
            m_State.Path = path;
        }

        public bool isValid()
        {
            return m_State != null && !m_State.Released;
        }

        public string Path
        {
            get { return m_State != null ? m_State.Path : null; }
        }

        public RESULT start()
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_State.Playing = true;
            m_State.StartedAt = Time.realtimeSinceStartup;
            FMODUnity.RuntimeManager.PlayedEvents.Add(m_State.Path);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (m_State.Playing)
            {
                m_State.TimelineMs = Position();
                m_State.Playing = false;
            }
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_State.Released = true;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = isValid() && m_State.Playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        // The timeline runs in real time while the event plays.
        private int Position()
        {
            if (!m_State.Playing)
            {
                return m_State.TimelineMs;
            }
            return m_State.TimelineMs + (int)((Time.realtimeSinceStartup - m_State.StartedAt) * 1000f);
        }

        public RESULT getTimelinePosition(out int position)
        {
            position = isValid() ? Position() : 0;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setTimelinePosition(int position)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_State.TimelineMs = position;
            m_State.StartedAt = Time.realtimeSinceStartup;
            return RESULT.OK;
        }

        public RESULT setParameterValue(string name, float value)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_State.Parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterValue(string name, out float value)
        {
            value = 0f;
            return isValid() && m_State.Parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setVolume(float volume)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_State.Volume = volume;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_State.Attributes = attributes;
            return RESULT.OK;
        }
    }
}
