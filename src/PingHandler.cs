using System.Collections.Generic;
using UnityEngine;

public class PingMessage
{

    public PingMessage(int identifier)
    {
        Identifier = identifier;
        TimeStamp = Time.time;
    }

    public int Identifier { get; private set; }
    public float TimeStamp { get; private set; }
}

/// <summary>
/// This class handles the ping calculation
/// </summary>
public static class PingHandler
{
    static List<PingMessage> m_PingMessages = new List<PingMessage>();

    /// <summary>
    /// This function is called each time a ping message is sent out. In this function the ping messages are stored in a list so that when we recieve a response message occurs
    /// we can associate its identifier with a time stamp and calculate the amount of time elapsed.
    /// </summary>
    /// <param name="identifier">The associated identifier of the ping message</param>
    public static void AddPingMessage(int identifier)
    {
        PingMessage ping = new PingMessage(identifier);
        m_PingMessages.Add(ping);
    }

    /// <summary>
    /// This function is called each time a ping message response is received. If the response message id cannot be matched with an identifier once again, an error is logged
    /// </summary>
    /// <param name="identifier">identifier of the response message</param>
    public static void PingMessageRecieved(int identifier)
    {
        float timeNow = Time.time;

        PingMessage message = m_PingMessages.Find(p => p.Identifier == identifier);
        if (message == null)
        {
            Debug.LogError("Cannot find ping message with ID: " + identifier);
            return;
        }
        float timeMessageSent = message.TimeStamp;

        float totalTimeElapsed = timeNow - timeMessageSent;

        Debug.Log("Ping: " + totalTimeElapsed * 1000f + " ms");

        m_PingMessages.Remove(message);
    }
}
