// Stand-in for the Photon client library (ExitGames.Client.Photon): enums, Hashtable, messages, listener, SupportClass.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte
    {
        Udp = 0,
        Tcp = 1,
        WebSocket = 4,
        WebSocketSecure = 5
    }

    public enum DebugLevel : byte
    {
        OFF = 0,
        ERROR = 1,
        WARNING = 2,
        INFO = 3,
        ALL = 5
    }

    public enum PeerStateValue : byte
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 3,
        Disconnecting = 4
    }

    public enum StatusCode
    {
        SecurityExceptionOnConnect = 1022,
        ExceptionOnConnect = 1023,
        Connect = 1024,
        Disconnect = 1025,
        Exception = 1026,
        SendError = 1030,
        ExceptionOnReceive = 1039,
        TimeoutDisconnect = 1040,
        DisconnectByServer = 1041,
        DisconnectByServerUserLimit = 1042,
        DisconnectByServerLogic = 1043
    }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable()
        {
        }

        public Hashtable(int capacity) : base(capacity)
        {
        }

        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }

        public override string ToString()
        {
            return SupportClass.DictionaryToString(this);
        }
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;

        public object this[byte key]
        {
            get
            {
                object value;
                return Parameters != null && Parameters.TryGetValue(key, out value) ? value : null;
            }
        }

        public override string ToString()
        {
            return "Event " + Code + ": " + SupportClass.DictionaryToString(Parameters);
        }
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters;

        public object this[byte key]
        {
            get
            {
                object value;
                return Parameters != null && Parameters.TryGetValue(key, out value) ? value : null;
            }
        }

        public string ToStringFull()
        {
            return "OperationResponse " + OperationCode + ": ReturnCode: " + ReturnCode + " (" + DebugMessage + "). Parameters: "
                + SupportClass.DictionaryToString(Parameters);
        }
    }

    public static class SupportClass
    {
        // Same shape as the library's: {(KeyType)key=(ValueType)value, ...}; nested dictionaries are expanded.
        public static string DictionaryToString(IDictionary dictionary)
        {
            if (dictionary == null)
            {
                return "null";
            }
            StringBuilder sb = new StringBuilder("{");
            foreach (DictionaryEntry entry in dictionary)
            {
                if (sb.Length > 1)
                {
                    sb.Append(", ");
                }
                sb.Append('(').Append(entry.Key.GetType().Name).Append(')').Append(entry.Key).Append('=');
                if (entry.Value == null)
                {
                    sb.Append("null");
                }
                else if (entry.Value is IDictionary)
                {
                    sb.Append(DictionaryToString((IDictionary)entry.Value));
                }
                else
                {
                    sb.Append('(').Append(entry.Value.GetType().Name).Append(')').Append(entry.Value);
                }
            }
            return sb.Append('}').ToString();
        }
    }
}
