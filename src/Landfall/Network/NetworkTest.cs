/*
 * Logs the callbacks that a Photon peer reports: debug messages, status changes, operation
 * responses and events. Pressing 2 or 3 sends a custom operation through m_Peer that switches
 * interest group, and the new group is kept in m_Groups. Once a group has been set, Update logs it
 * every frame. Joining a room logs a message and then calls SpawnPlayer.
 */
using ExitGames.Client.Photon;
using System.Collections.Generic;
using TABGPhoton.Common;
using UnityEngine;

namespace Landfall.Network
{
	public class NetworkTest : MonoBehaviour, IPhotonPeerListener
	{
		[SerializeField]
		private GameObject m_PlayerObject;
		GameObject m_SpawnedPlayer;
		PhotonPeer m_Peer;
		byte[] m_Groups;

		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Alpha2))
			{
				ChangeGroup(2);
			}

			if (Input.GetKeyDown(KeyCode.Alpha3))
			{
				ChangeGroup(3);
			}

			// m_Groups stays null until the first key press, so nothing is logged before then;
			// after that, its first entry is logged on every frame.
			if (m_Groups == null)
				return;

			Debug.Log("Group: " + m_Groups[0].ToString());
		}

		void OnJoinedLobby()
		{
		}

		void OnPhotonRandomJoinFailed()
		{
			Debug.Log("No rooms: ");
		}

		void OnJoinedRoom()
		{
			Debug.Log("Joined room");

			SpawnPlayer();
		}

		/// <summary>
		/// The previous array is kept so that the operation can carry both the old and the new
		/// group. On the first call the old array is null, so only key 238 is sent. For example,
		/// pressing 2 and then 3 sends {238:[2]} and then {239:[2], 238:[3]}.
		/// </summary>
		void ChangeGroup(byte group)
		{
			// Dereference the old groups on the server
			byte[] oldGroups = null;
			oldGroups = m_Groups;

			// Send a the new group.
			byte[] newGroup = new byte[] { group };
			m_Groups = newGroup;

			// Fill our params.
			Dictionary<byte, object> parameters = new Dictionary<byte, object>();
			if (oldGroups != null)
				parameters[(byte)239] = oldGroups;

			if (newGroup != null)
				parameters[(byte)238] = newGroup;

			// Send the operation.
			m_Peer.OpCustom((byte)240, parameters, true);
		}

		void SpawnPlayer()
		{

		}

		#region IPhotonPeerListener
		public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
		{
			Debug.Log(level.ToString() + " : " + message);
		}

		public void OnOperationResponse(OperationResponse operationResponse)
		{
			// The response code is cast to OperationCode so the log shows the enum name. A value
			// the enum does not define prints as its number.
			Debug.Log("Op: " + (TABGPhoton.Common.OperationCode)operationResponse.OperationCode);

			switch ((TABGPhoton.Common.OperationCode)operationResponse.OperationCode)
			{
				case TABGPhoton.Common.OperationCode.Custom:
					break;
				default:
					break;
			}
		}

		public void OnStatusChanged(StatusCode statusCode)
		{
			Debug.Log("Status: " + statusCode.ToString());
		}

		public void OnEvent(EventData eventData)
		{
			switch ((TABGPhoton.Common.EventCode)eventData.Code)
			{
				case TABGPhoton.Common.EventCode.AppStats:
					Debug.Log("AppStats Event: ");
					break;
				case TABGPhoton.Common.EventCode.ErrorInfo:
					Debug.Log("ErrorInfo Event: ");
					break;
				case TABGPhoton.Common.EventCode.GameList:
					Debug.Log("GameList Event: ");
					break;
				case TABGPhoton.Common.EventCode.GameListUpdate:
					Debug.Log("GameListUpdate Event: ");
					break;
				case TABGPhoton.Common.EventCode.Join:
					Debug.Log("Join Event: ");
					break;
				default:
					// Any code without its own case is logged with its raw byte value.
					Debug.Log("Unhanlded Event: " + eventData.Code);
					break;
			}
		}
		#endregion
	}
}
