// Stand-in for the Photon LoadBalancing API (ExitGames.Client.Photon.LoadBalancing): LoadBalancingPeer, the operations it sends.
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class LoadBalancingPeer : PhotonPeer
    {
        public LoadBalancingPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType) : base(listener, protocolType)
        {
        }

        public virtual bool OpAuthenticate(string appId, string appVersion, AuthenticationValues authValues, string nickName)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            parameters[ParameterCode.ApplicationId] = appId;
            parameters[ParameterCode.AppVersion] = appVersion;
            if (authValues != null && !string.IsNullOrEmpty(authValues.UserId))
            {
                parameters[ParameterCode.UserId] = authValues.UserId;
            }
            if (authValues != null && !string.IsNullOrEmpty(authValues.Token))
            {
                parameters[ParameterCode.Secret] = authValues.Token;
            }
            if (!string.IsNullOrEmpty(nickName))
            {
                parameters[ParameterCode.NickName] = nickName;
            }
            return OpCustom(OperationCode.Authenticate, parameters, true);
        }

        public virtual bool OpJoinLobby(TypedLobby lobby)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            if (lobby != null && !lobby.IsDefault)
            {
                parameters[ParameterCode.LobbyName] = lobby.Name;
                parameters[ParameterCode.LobbyType] = (byte)lobby.Type;
            }
            return OpCustom(OperationCode.JoinLobby, parameters, true);
        }

        public virtual bool OpCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby lobby)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            if (!string.IsNullOrEmpty(roomName))
            {
                parameters[ParameterCode.RoomName] = roomName;
            }
            if (lobby != null && !lobby.IsDefault)
            {
                parameters[ParameterCode.LobbyName] = lobby.Name;
                parameters[ParameterCode.LobbyType] = (byte)lobby.Type;
            }
            parameters[ParameterCode.GameProperties] = (roomOptions ?? new RoomOptions()).ToGameProperties();
            return OpCustom(OperationCode.CreateGame, parameters, true);
        }

        public virtual bool OpJoinRoom(string roomName)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            parameters[ParameterCode.RoomName] = roomName;
            return OpCustom(OperationCode.JoinGame, parameters, true);
        }

        public virtual bool OpJoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType)
        {
            Hashtable expected = new Hashtable();
            RoomInfo.MergeStringKeys(expected, expectedCustomRoomProperties);
            if (expectedMaxPlayers > 0)
            {
                expected[GamePropertyKey.MaxPlayers] = expectedMaxPlayers;
            }
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            if (expected.Count > 0)
            {
                parameters[ParameterCode.GameProperties] = expected;
            }
            if (matchingType != MatchmakingMode.FillRoom)
            {
                parameters[ParameterCode.MatchMakingType] = (byte)matchingType;
            }
            return OpCustom(OperationCode.JoinRandomGame, parameters, true);
        }

        public virtual bool OpLeaveRoom()
        {
            return OpCustom(OperationCode.Leave, null, true);
        }
    }
}
