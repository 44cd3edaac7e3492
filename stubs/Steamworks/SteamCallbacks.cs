// Stand-in for Steamworks.NET (Steamworks): Callback<T>, CallResult<T> and the queue SteamAPI.RunCallbacks() drains.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T> : IDisposable where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private DispatchDelegate m_Func;

        public Callback(DispatchDelegate func)
        {
            m_Func = func;
            SteamDispatcher.Callbacks.Add(this);
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }

        // Unregisters the callback, so no later run calls it.
        public void Dispose()
        {
            SteamDispatcher.Callbacks.Remove(this);
        }

        internal void Dispatch(T param)
        {
            if (m_Func != null)
            {
                m_Func(param);
            }
        }
    }

    public sealed class CallResult<T> where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate m_Func;
        private SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

        public CallResult(APIDispatchDelegate func = null)
        {
            m_Func = func;
            SteamDispatcher.CallResults.Add(this);
        }

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        // Only the latest call is waited for, as in Steamworks.NET.
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
            {
                m_Func = func;
            }
            m_hAPICall = hAPICall;
        }

        internal bool TryComplete(ulong call, T param)
        {
            if (call == 0 || m_hAPICall.m_SteamAPICall != call)
            {
                return false;
            }
            m_hAPICall = SteamAPICall_t.Invalid;
            if (m_Func != null)
            {
                m_Func(param, false);
            }
            return true;
        }
    }

    internal static class SteamDispatcher
    {
        public static readonly List<object> Callbacks = new List<object>();
        public static readonly List<object> CallResults = new List<object>();
        private static readonly Queue<Action> s_Pending = new Queue<Action>();
        private static ulong s_NextCall = 1;

        public static void Clear()
        {
            Callbacks.Clear();
            CallResults.Clear();
            s_Pending.Clear();
        }

        // Queues a callback for every registered Callback<T> (and, with a call handle, for the
        // CallResult<T> waiting on it); delivered by the next RunCallbacks.
        public static SteamAPICall_t Post<T>(T param, bool asCallResult = false) where T : struct
        {
            ulong call = asCallResult ? s_NextCall++ : 0;
            s_Pending.Enqueue(() => Deliver(call, param));
            return new SteamAPICall_t(call);
        }

        private static void Deliver<T>(ulong call, T param) where T : struct
        {
            foreach (object o in CallResults.ToArray())
            {
                CallResult<T> result = o as CallResult<T>;
                if (result != null)
                {
                    result.TryComplete(call, param);
                }
            }
            foreach (object o in Callbacks.ToArray())
            {
                Callback<T> callback = o as Callback<T>;
                if (callback != null)
                {
                    callback.Dispatch(param);
                }
            }
        }

        // Runs what was queued before this call; what the handlers post waits for the next run.
        public static void Run()
        {
            int count = s_Pending.Count;
            for (int i = 0; i < count && s_Pending.Count > 0; i++)
            {
                s_Pending.Dequeue()();
            }
        }
    }
}
