/*
 * Tracks one player's state for the netcode. TABGPlayerBase holds stats, flags and last reported
 * movement, changed only through its setter methods, and leaves position and object binding
 * abstract. TABGPlayerClient adds the scene object, team index, car and gear data, and per-frame
 * position throttling.
 */
using UnityEngine;

namespace Landfall.Network {
	public abstract class TABGPlayerBase {
		public TABGPlayerState PlayerState { get; private set;}
		public bool HasDropped { get; protected set; }
		public bool Inited { get; private set; }
		public bool IsDead { get; private set; }
		public bool IsDowned { get; private set; }
		public byte PlayerIndex { get; private set; }
		public byte GroupIndex { get; protected set; }
		public string PlayerName { get; private set; }
        public GameObject PlayerObject { get; protected set; }
        public Vector3 PlayerPosition { get; protected set; }
		public Vector2 PlayerRotation { get; private set; }
		public Vector3 MovementDirection { get; private set; }
		public bool IsADS { get; private set; }
		public int WeaponType { get; private set; }
		public byte MovementType { get; private set; }
		public float Health { get; private set; }
		public string PhotonServerPlayerID { get; private set; }
		public byte NumberOfKills { get; private set; }
		public byte NumberOfDeaths { get; private set; }

		public TABGPlayerBase (string pName, byte playerIndex) {
			PlayerName = pName;
			PlayerIndex = playerIndex;
			Health = 100;
			// WeaponType holds int.MaxValue until the first ChangeWeaponType call.
			WeaponType = int.MaxValue;
			Inited = false;
			HasDropped = false;
			PlayerState = TABGPlayerState.None;
		}

		public void Dropped () {
			HasDropped = true;
		}
        public void Revive() {
            // Clears only the downed flag and sets health to 15; IsDead is left as it is.
            Health = 15f;
            IsDowned = false;
        }
		public void Kill () {
			IsDead = true;
			// A byte counter, so under C#'s default unchecked arithmetic it wraps from 255 back to
			// 0; AddKill behaves the same.
			NumberOfDeaths++;
		}
		public void SetPhotonServerName (string name) {
			PhotonServerPlayerID = name;
			Debug.Log("Setting PhotonID for player: " + PlayerName + " To: " + PhotonServerPlayerID);
		}
		public void SetInited () {
			Inited = true;
		}
		public void AddKill () {
			NumberOfKills ++;
			Debug.Log ("Adding kill: Total: " + NumberOfKills);
		}
		public void ResetKills () {
			NumberOfKills = 0;
		}
		public void UpdateRotation (Vector2 rot) {
			PlayerRotation = rot;
		}
		public void ChangeWeaponType (int weaponType) {
			WeaponType = weaponType;
		}
		public void UpdateHealth (float newHealth) {
			Health = newHealth;
		}
		public void Down () {
			IsDowned = true;
			// Going down resets health to 100, so damage while downed counts from a full bar until
			// Revive drops it to 15.
			Health = 100;
		}
		/// <summary>
		/// Clears both flags but leaves Health unchanged.
		/// </summary>
		public void Respawn () {
			IsDowned = false;
			IsDead = false;
		}
		public void UpdateIndex (byte newIndex) {
			PlayerIndex = newIndex;
		}
        public void UpdateGroupIndex(byte newIndex) {
            GroupIndex = newIndex;
        }
		public void UpdateMovementType (byte movement) {
			MovementType = movement;
		}
		public void UpdateMovementDirection (Vector3 moveDir) {
			MovementDirection = moveDir;
		}
		public void ChangeAimDownSightState (bool ads) {
			IsADS = ads;
		}
        public void TakeDamage (float dmg) {
			// No clamping: health can go below zero, and the downed and dead flags are not touched
			// here.
			Health -= dmg;
		}
        public void BuffThisDude () {
            // OR adds this flag and keeps any already set, while UpdatePlayerState replaces the
            // whole set.
            PlayerState |= TABGPlayerState.Buffed;
        }
        public void TranscendThisDude () {
            PlayerState |= TABGPlayerState.Transcending;
        }
        public void UpdatePlayerState(TABGPlayerState playerState) {
            PlayerState = playerState;
        }
        public abstract void UpdatePosition(Vector3 pos);
        public abstract void UpdateObject(GameObject playerObject);
	}
	
	/// <summary>
	/// A Player object in the TABG netcode that holds information needed on the clientside.
	/// </summary>
	public class TABGPlayerClient : TABGPlayerBase {
        public NetworkPlayer NetworkPlayerHandler { get; private set; }
        public byte PlayerTeamIndex { get; private set; }

        public TABGPlayerClient (string pName, byte playerIndex, byte groupIndex) : base (pName, playerIndex) {
            GroupIndex = groupIndex;
            // byte.MaxValue marks the team index as not yet assigned, which SetPlayerTeamIndex
            // checks for.
            PlayerTeamIndex = byte.MaxValue;
        }

        float TimeOfLastPackage;
        public Vector3 PlayerPositionDelta { get; private set; }
        public Transform PlayerHip { get; private set; }
        public bool IsDriving { get; private set; }
        
        public TABGCarClient CurrentCar { get; private set; }
        public int[] GearData { get; private set; }
        public float SinceLastPackageRecieved { get; private set; }
        public void AssignGearData(int[] data) {
            GearData = data;
        }
        public void UpdateDrivingState(bool driving, TABGCarClient currentCar) {
            IsDriving = driving;
            CurrentCar = currentCar;
        }

        public void SetPlayerTeamIndex(byte playerTeamIndex) {
            // Changing an already assigned team is logged as an error but still applied.
            if(PlayerTeamIndex != byte.MaxValue && PlayerTeamIndex != playerTeamIndex) {
                Debug.LogError("TeamIndex is changed for player: " + PlayerName + " From teamIndex: " + PlayerTeamIndex + " To: " + playerTeamIndex);
            }
            PlayerTeamIndex = playerTeamIndex;
        }

        public override void UpdatePosition (Vector3 pos) {
            // Only the first position per frame is kept: a second call at the same Time.time
            // returns early, so TimeSinceLastPackage counts from the last accepted call.
            if(Time.time == TimeOfLastPackage) {
                return;
            }
            TimeOfLastPackage = Time.time;
            PlayerPosition = pos;
        }
        GameObject m_DebugObject;
        public override void UpdateObject (GameObject playerObject) {
            PlayerObject = playerObject;
            NetworkPlayerHandler = PlayerObject.FetchComponent<NetworkPlayer>();
            // Needs a Hip component under the object; without one, reading transform from the null
            // result throws.
            PlayerHip = PlayerObject.GetComponentInChildren<Hip>().transform;
        }
        public void ShowDebug() {
            if (m_DebugObject != null) m_DebugObject.SetActive(true);
        }
        public void HideDebug() {
            if (m_DebugObject != null) m_DebugObject.SetActive(false);
        }
        /// <summary>
        /// Example: at Time.time 12 with the last accepted position at 11.5, this returns 0.5;
        /// before any accepted position it returns Time.time itself.
        /// </summary>
        public float TimeSinceLastPackage () {
            return (Time.time - TimeOfLastPackage);
        }
    }
}
