/*
 * Mirrors a networked car on the client by wrapping the Car, one TABGClientSeat per Seat and a
 * list of damage parts keyed by byte index. InitPart registers parts, UpdateVisualCar binds them
 * to a Car through ApplyNetworkDamagable, and TakeDamage stores health and forwards it to the
 * bound Damagable. UpdateSeats rebinds seats to new Seat objects by name.
 */
using System;
using System.Collections.Generic;
using TABG;
using UnityEngine;

namespace Landfall.Network {
	
	/// <summary>
	/// Client side controller for a networked car in the game.
	/// </summary>
	public class TABGCarClient {
		/// <summary>
		/// Static, so every constructor overwrites the callback shared by all cars.
		/// </summary>
		public static Action<int, byte, float> PartDamageAction { get; private set; }
		public int NumberOfSeats { get { return m_Seats.Length; } }
		public Car CarReference { get; private set; }
		public int CarIndex { get; private set; }
		public int CarIdentifier { get; private set; }
		TABGClientSeat[] m_Seats;
		List<TABGClientCarPart> m_DamageParts;
		
		public TABGCarClient(Car c, Seat[] s, int i, int carID, Action<int, byte, float> a) {
			CarReference = c;
			CarIdentifier = carID;
			m_Seats = GetClientSeats(s);
			CarIndex = i;
			m_DamageParts = new List<TABGClientCarPart>();
			PartDamageAction = a;
		}

		TABGClientSeat[] GetClientSeats (Seat[] s) {
			var count = s.Length;
			var newSeats = new TABGClientSeat[count];
			for(int i = 0; i < count; i++) {
				var seat = s[i];
				// A seat is flagged as the driver seat when its inputHandler is set.
				newSeats[i] = new TABGClientSeat(seat, seat.NetworkIndex, seat.name, seat.inputHandler != null);
			}
			return newSeats;
		}
		

		/// <summary>
		/// Matches on NetworkIndex and returns null on no match, unlike GetSeat, which indexes the
		/// array directly and throws when out of range.
		/// </summary>
		public TABGClientSeat FindSeat (int index) {
			for(int i = 0; i < m_Seats.Length; i++) {
				if(m_Seats[i].NetworkIndex == index) {
					return m_Seats[i];
				}
			}
			return null;
		}
		public TABGClientSeat GetSeat (int index) {
			return m_Seats[index];
		}

		public void UpdateSeats (Seat[] s) {
			var seatsCount = s.Length;
			for(int i = 0; i < seatsCount; i++) {
				string seatName = s[i].name;
				// Seats are matched by name, so the incoming array may be in any order; unmatched
				// names are logged and skipped.
				var foundSeat = FindSeat(seatName);
				if(foundSeat == null) {
					Debug.LogError("Cant find seat with name: " + seatName + " When updating seat for car: ", CarReference);
					continue;
				}
				foundSeat.UpdateSeatReference(s[i]);
			}
		}
		TABGClientSeat FindSeat (string seatName) {
			for(int i = 0; i < m_Seats.Length; i++) {
				if(m_Seats[i].SeatName == seatName) {
					return m_Seats[i];
				}
			}
			return null;
		}

		void AssignDamageParts () {
			var partCount = m_DamageParts.Count;
			for(int i = 0; i < partCount; i++) {
				var cp = m_DamageParts[i];
				
				Damagable d = CarReference.ApplyNetworkDamagable(cp.PartIndex, cp.PartHealth, cp.PartName, CarIndex, PartDamageAction);
				// A null result is logged but still assigned, so a later TakeDamage for this part
				// logs that it has no damagable object.
				if(d == null) {
					Debug.LogError("Cant find carPart with Name: " + cp.PartName);
				}
				cp.UpdateDamagableObject(d);
				Debug.Log("Assigning damagePart for car: " + CarIndex + " CarpartName: " + cp.PartName);
			}
		}
		/// <summary>
		/// Swaps in a new Car, gives it CarIndex, then reapplies every registered part to it.
		/// </summary>
		public void UpdateVisualCar (Car c) {
			CarReference = c;
			CarReference.AssignIndex(CarIndex);
			AssignDamageParts();
			return;
		}

        public void InitPart (byte partIndex, float partHealth, string partName) {
			TABGClientCarPart carPart = new TABGClientCarPart(partIndex, partHealth, partName);
			// A duplicate index is rejected with an error, and the first registration keeps its
			// health and name.
			var part = m_DamageParts.Find(p => p.PartIndex == partIndex);
			if(part != null) {
				Debug.LogError("Part with index: " + partIndex + " Has already been inited..");
				return;
			}
			m_DamageParts.Add(carPart);
		}
		public void TakeDamage (byte partIndex, float newPartHealth) {
			TABGClientCarPart dmgPart = m_DamageParts.Find(p => p.PartIndex == partIndex);
			if(dmgPart == null) {
				Debug.LogError("Cant find car part with index: " + partIndex);
				return;
			}
			// Health is recorded before the object check, so an unbound part still passes its
			// latest health to ApplyNetworkDamagable on the next UpdateVisualCar.
			dmgPart.UpdatePartHealth(newPartHealth);
			if(dmgPart.DamageObject == null) {
				Debug.LogError("Car part with index: " + partIndex + " has no damagable object");
				return;
			}
			dmgPart.DamageObject.NetworkDamage(newPartHealth);
		}
	}
}
