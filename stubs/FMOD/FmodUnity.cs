// Stand-in for the FMOD Unity integration (FMODUnity): RuntimeManager, emitters and the EventRef attribute; plays are recorded, nothing sounds.
using System;
using System.Collections.Generic;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : PropertyAttribute
    {
    }

    public class EventNotFoundException : Exception
    {
        public EventNotFoundException(string path) : base("FMOD Studio event not found '" + path + "'")
        {
        }
    }

    public class RuntimeManager : MonoBehaviour
    {
        // Every event path started (one-shots and instances), in order.
        public static readonly List<string> PlayedEvents = new List<string>();
        public static readonly List<KeyValuePair<string, Vector3>> OneShots = new List<KeyValuePair<string, Vector3>>();
        public static readonly List<EventInstance> Instances = new List<EventInstance>();

        // No banks are loaded: any event:/ or snapshot:/ path (or {guid}) counts as found.
        private static bool Exists(string path)
        {
            return !string.IsNullOrEmpty(path) && (path.StartsWith("event:/") || path.StartsWith("snapshot:/") || path.StartsWith("{"));
        }

        public static EventInstance CreateInstance(string path)
        {
            if (!Exists(path))
            {
                throw new EventNotFoundException(path);
            }
            EventInstance instance = new EventInstance(path);
            Instances.Add(instance);
            return instance;
        }

        public static void PlayOneShot(string path, Vector3 position = default(Vector3))
        {
            if (!Exists(path))
            {
                UnityEngine.Debug.LogWarning("[FMOD] Event not found: " + path);
                return;
            }
            OneShots.Add(new KeyValuePair<string, Vector3>(path, position));
            EventInstance instance = new EventInstance(path);
            instance.set3DAttributes(position.To3DAttributes());
            instance.start();
            instance.release();
        }

        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody rigidBody)
        {
            if (instance.isValid())
            {
                instance.m_State.AttachedTo = transform;
                instance.set3DAttributes(transform.To3DAttributes());
            }
        }

        public static void Reset()
        {
            PlayedEvents.Clear();
            OneShots.Clear();
            Instances.Clear();
        }
    }

    public static class RuntimeUtils
    {
        public static VECTOR ToFMODVector(this Vector3 vec)
        {
            VECTOR v;
            v.x = vec.x;
            v.y = vec.y;
            v.z = vec.z;
            return v;
        }

        public static ATTRIBUTES_3D To3DAttributes(this Vector3 pos)
        {
            ATTRIBUTES_3D attributes = new ATTRIBUTES_3D();
            attributes.forward = Vector3.forward.ToFMODVector();
            attributes.up = Vector3.up.ToFMODVector();
            attributes.position = pos.ToFMODVector();
            return attributes;
        }

        public static ATTRIBUTES_3D To3DAttributes(this Transform transform)
        {
            ATTRIBUTES_3D attributes = new ATTRIBUTES_3D();
            attributes.forward = transform.forward.ToFMODVector();
            attributes.up = transform.up.ToFMODVector();
            attributes.position = transform.position.ToFMODVector();
            return attributes;
        }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef]
        public string Event = "";
        private EventInstance m_Instance;

        public void Play()
        {
            if (string.IsNullOrEmpty(Event))
            {
                return;
            }
            if (!m_Instance.isValid())
            {
                m_Instance = RuntimeManager.CreateInstance(Event);
            }
            m_Instance.set3DAttributes(transform.To3DAttributes());
            m_Instance.start();
        }

        public void Stop()
        {
            if (m_Instance.isValid())
            {
                m_Instance.stop(STOP_MODE.ALLOWFADEOUT);
                m_Instance.release();
            }
            m_Instance = new EventInstance();
        }

        public bool IsPlaying()
        {
            PLAYBACK_STATE state;
            m_Instance.getPlaybackState(out state);
            return m_Instance.isValid() && state != PLAYBACK_STATE.STOPPED;
        }

        private void OnDestroy()
        {
            Stop();
        }
    }

    public class StudioListener : MonoBehaviour
    {
    }
}
