/*
 * Drives a local TABGPlayerClient from this object's input and rig. Awake creates it as a static
 * shared player bound to the scene's NetworkPlayer and caches child transforms. Update then feeds
 * it movement flags, direction, offset hip position and look angles, at most MSG_PER_SECOND times
 * a second.
 */
using System;
using UnityEngine;
using Landfall.Network;
using TABG;

namespace Landfall.Network {
	public class SimulateMovementController : MonoBehaviour {
		readonly int MSG_PER_SECOND = 20;
		float m_SendRate;
		float m_Counter;
		Transform m_Hip;
		Transform m_Yrot;
		Transform m_Xrot;
		/// <summary>
		/// Each Awake replaces this shared player, so the last instance to wake owns it.
		/// </summary>
		public static TABGPlayerClient LocalPlayer {get; private set;}

		InputHandler m_InputHandler;
		

		Vector3 m_Offset = new Vector3(5,0, 5);
		
		void Awake () {
			m_SendRate = 1f/MSG_PER_SECOND;

			LocalPlayer = new TABGPlayerClient("Testing", 0, 0);
			LocalPlayer.UpdateObject(FindObjectOfType<NetworkPlayer>().gameObject);
			InitReferences();
		}

		void InitReferences () {
			m_Hip = GetComponentInChildren<Hip>().transform;
			m_Yrot = GetComponentInChildren<MouseYLook>().transform;
			m_Xrot = GetComponentInChildren<RotateByMouseInput>().transform;
			m_InputHandler = GetComponent<InputHandler>();
		}
		
		void Update () {
			TickSendCounter();
		}

		void TickSendCounter () {
			m_Counter += Time.deltaTime;
			if(m_Counter >= m_SendRate) {
				ResetCounter();
				SendUpdates();
			}
		}
		void ResetCounter () {
			m_Counter = 0;
			// The counter restarts below zero by up to twice m_SendRate, so the next send waits
			// one to three intervals: at 20 per second, 0.05 to 0.15 s.
			m_Counter -= UnityEngine.Random.Range(0f, m_SendRate*2);
		}

		void SendUpdates () {
			var dir = m_InputHandler.inputMovementDirection;
			// Forward, backward, strafe, sprint and crouch are passed to SetBit as indices 0 to 4.
			byte moveType = 0;
			if(m_InputHandler.isWalkingForward) {
				moveType = moveType.SetBit(0);
				Debug.Log("isWalkingForward");
			}
			if(m_InputHandler.isWalkingBackward) {
				moveType = moveType.SetBit(1);
				Debug.Log("isWalkingBackward");
			}
			if(m_InputHandler.isStrafing) {
				moveType = moveType.SetBit(2);
				Debug.Log("isStrafing");
			}
			if(m_InputHandler.isSpringting) {
				moveType = moveType.SetBit(3);
				Debug.Log("isSpringting");
			}
			if(m_InputHandler.isCrouching) {
				moveType = moveType.SetBit(4);
				Debug.Log("isCrouching");
			}

			LocalPlayer.UpdateMovementDirection(dir);
			LocalPlayer.UpdateMovementType(moveType);
			LocalPlayer.UpdatePosition(m_Hip.position + m_Offset);
            // Packs the Y-look object's local X angle and the X-rotation object's local Y angle,
            // both Euler degrees from 0 to 360.
            LocalPlayer.UpdateRotation(new Vector2(m_Yrot.localRotation.eulerAngles.x, m_Xrot.localRotation.eulerAngles.y));
		}
	}
}
