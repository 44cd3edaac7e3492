/*
 * Declares native bindings to two libraries loaded by file name, plus small helpers around them.
 * session_manager exposes calls to register clients, issue and check challenges, read per-client
 * session data and build matches made of teams. client exposes initializing with a status
 * callback, opening and closing a session and reading data channel requests. The easy_ helpers
 * copy a native buffer into a managed array and release it, so callers never hold native memory.
 * The match struct keeps a native match handle between allocation, team additions and finalizing.
 */
using FluffyUnderware.DevTools.Extensions;
using Landfall.Gameplay.UI;
using Landfall.Network;
using Landfall.TABG.UI;
using Landfall.Modding;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Runtime.InteropServices;

namespace equ8
{
    public class session_manager
    {
        /// <summary>
        /// A bare library name with no path, so the runtime resolves it through its normal native
        /// library search.
        /// </summary>
        private const string sm_dll_path = "session_manager.equ8";

        /// <summary>
        /// With no CharSet given, string arguments are marshaled as zero-terminated ANSI strings.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int equ8_sm_initialize(string config_file);

        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int equ8_sm_initialize_lite(string config_file);

        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int equ8_sm_deinitialize();

        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern ulong equ8_sm_get_challenge(string client_id);

        /// <summary>
        /// A bool return with no MarshalAs is marshaled as a 4-byte Win32 BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern bool equ8_sm_validate_challenge(string client_id, ulong answer);

        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int equ8_sm_register_client(string client_id, string client_ip);

        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int equ8_sm_unregister_client(string client);

        /// <summary>
        /// Fills ptr and size by reference; a return of 0 means no data, which is how
        /// easy_get_session_data treats it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int equ8_sm_get_session_data(string client_id, ref System.IntPtr data, ref int size);

        /// <summary>
        /// Takes back a buffer from equ8_sm_get_session_data; each successful get needs exactly one
        /// release.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void equ8_sm_release_session_data(System.IntPtr data);

        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void equ8_sm_on_data_channel_request(string client_id, byte[] data, int size);

        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int equ8_sm_most_recent_action(string client_id, ref ulong age);

        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int equ8_sm_write_metadata(string client_id, string key, string value);

        /// <summary>
        /// Returns a native handle that match keeps in match_ptr.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern System.IntPtr equ8_sm_allocate_match(string match_name);

        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern System.IntPtr equ8_sm_match_add_team(System.IntPtr match, string team_name);

        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void equ8_sm_team_add_client(System.IntPtr team, string client_id);

        [System.Runtime.InteropServices.DllImport(sm_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int equ8_sm_finalize_match(System.IntPtr match);

        /// <summary>
        /// Returns false and leaves data untouched when the native call returns 0. Otherwise it
        /// allocates size bytes and copies them; a size of 64 gives a new 64-byte array. It then
        /// releases the native buffer. The copy must come before the release, because the pointer
        /// is no longer valid afterwards.
        /// </summary>
        public static bool easy_get_session_data(string client_id, ref byte[] data)
        {
            System.IntPtr ptr = System.IntPtr.Zero; int size = 0;
            if (equ8_sm_get_session_data(client_id, ref ptr, ref size) == 0)
            {
                return false;
            }

            data = new byte[size];
            System.Runtime.InteropServices.Marshal.Copy(ptr, data, 0, size);
            equ8_sm_release_session_data(ptr);
            return true;
        }

        /// <summary>
        /// A private constructor stops instances being created from outside, so the bindings are
        /// used statically.
        /// </summary>
        private session_manager()
        {
        }

        private match create_match(string name)
        {
            return new match(name);
        }

        private int finalize_match(match m)
        {
            int ret = session_manager.equ8_sm_finalize_match(m.match_ptr);
            m.match_ptr = System.IntPtr.Zero;
            return ret;
        }

        /// <summary>
        /// A value type holding only the native handle; every copy refers to the same native match.
        /// </summary>
        public struct match
        {
            public System.IntPtr match_ptr;

            public match(string name)
            {
                this.match_ptr = session_manager.equ8_sm_allocate_match(name);
            }

            /// <summary>
            /// Adds the team first, then each id in array order. An empty array leaves a team with
            /// no clients, and a null array throws after the team already exists.
            /// </summary>
            public void add_team(string name, string[] client_ids)
            {
                System.IntPtr team = session_manager.equ8_sm_match_add_team(this.match_ptr, name);
                
                for(int i = 0; i < client_ids.Length; i++)
                {
                    session_manager.equ8_sm_team_add_client(team, client_ids[i]);
                }
            }
        };
    }
}

namespace equ8
{
    public class client
    {
        /// <summary>
        /// Values are numbered from 0 in declaration order and passed as plain integers, so
        /// reordering would shift the meaning of native codes; for example, EQU8_AGENT_TERMINATED
        /// is 9.
        /// </summary>
        public enum equ8_status
        {
            EQU8_NO_STATUS,
            EQU8_DRIVER_START_FAILURE,
            EQU8_DRIVER_REQUIRE_REBOOT,
            EQU8_SYSTEM_TEST_SIGNING_MODE,
            EQU8_INTERNAL_ERROR,
            EQU8_CLIENT_START_AGENT_FAILURE,
            EQU8_CLIENT_PROTOCOL_MISMATCH_AGENT,
            EQU8_STATUS_ERROR,
            EQU8_REQUEST_DATA_CHANNEL,
            EQU8_AGENT_TERMINATED,
        }
        
        /// <summary>
        /// The native side calls back through a function pointer. The managed delegate must stay
        /// referenced for as long as native code may call it, or the garbage collector can reclaim
        /// it.
        /// </summary>
        [ UnmanagedFunctionPointer( System.Runtime.InteropServices.CallingConvention.Cdecl ) ]
        public delegate void equ8_status_callback(client.equ8_status status, int error);

        private const string client_dll_path = "client.equ8";

        [System.Runtime.InteropServices.DllImport(client_dll_path)]
        public static extern int equ8_client_initialize([MarshalAs(UnmanagedType.FunctionPtr)] equ8_status_callback status);

        [System.Runtime.InteropServices.DllImport(client_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void equ8_client_unregister_d3d_object(System.IntPtr obj);

        /// <summary>
        /// size is passed separately from the array and should equal data.Length.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(client_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void equ8_client_establish_session(byte[] data, int size);
        
        [System.Runtime.InteropServices.DllImport(client_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void equ8_client_close_session();

        [System.Runtime.InteropServices.DllImport(client_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void equ8_client_deinitialize();
        
        [System.Runtime.InteropServices.DllImport(client_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern ulong equ8_client_invalidate_caches(ulong k);

        [System.Runtime.InteropServices.DllImport(client_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int equ8_client_get_data_channel_request(ref System.IntPtr ptr, ref int size);
        [System.Runtime.InteropServices.DllImport(client_dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void equ8_client_release_data_channel_request(System.IntPtr ptr);

        /// <summary>
        /// Same pattern as easy_get_session_data: returns false when nothing is pending, otherwise
        /// copies size bytes and releases the native buffer.
        /// </summary>
        public static bool easy_get_data_channel_request(ref byte[] data)
        {
            System.IntPtr ptr = System.IntPtr.Zero; int size = 0;
            if (equ8_client_get_data_channel_request(ref ptr, ref size) == 0)
            {
                return false;
            }

            data = new byte[size];
            System.Runtime.InteropServices.Marshal.Copy(ptr, data, 0, size);
            equ8_client_release_data_channel_request(ptr);
            return true;
        }
    }
}
