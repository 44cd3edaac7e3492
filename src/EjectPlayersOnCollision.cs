/*
 * Keeps a list of Seat references and exposes a public Eject method.
 */
using UnityEngine;

public class EjectPlayersOnCollision : MonoBehaviour {
	public Seat[] seats;


	public void Eject () {
	
	}
}
