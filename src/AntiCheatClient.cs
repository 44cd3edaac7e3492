/*
 * Static anti-cheat session state shared across the client. Initialize only raises m_initialized.
 * SetServerHandler stores the given Photon server handler for later use. InvalidateCache returns
 * its argument unchanged, so callers get back the cache state they passed in.
 */
using UnityEngine;

using equ8;
using static equ8.client;

using Landfall.Network;

public class AntiCheatClient
{
    static bool m_initialized;
    /// <summary>
    /// Replaced on every SetServerHandler call, so the latest handler wins.
    /// </summary>
    static PhotonServerHandler m_serverHandler;
    static byte[] m_dataChannelRequest;
    static bool DEBUG_LOG;

    public static void Initialize()
    {
        m_initialized = true;
    }

    public static void SetServerHandler(Landfall.Network.PhotonServerHandler handler)
    {
        m_serverHandler = handler;
    }

    public static void equ8_status_callback(equ8.client.equ8_status status, int error)
    {
    }


    static bool m_tearDown;
    static bool m_didTearDown;
    static bool m_sessionEstablished;

    public static void Update()
    {
    }

    public static void CloseSession()
    {
    }

    public static ulong InvalidateCache(ulong cacheState)
    {
        return cacheState;
    }

    public static void EstablishSession(byte[] data)
    {
    }

    public static void PrintByteArray(byte[] bytes)
    {
    }

    public static void Deinitialize()
    {

    }

    static equ8_status_callback m_statusCallback;
    static System.Action m_firstCallback;
    static System.Action m_secondCallback;
}
