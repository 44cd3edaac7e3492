using TABG;
using UnityEngine;

namespace Landfall.Network {
    /// <summary>
    /// Client side seat data.. Client code doesnt want to deal with driver controllers and passanger controllers etc..
    /// </summary>
	public class TABGClientSeat {
		
		public bool DriverSeat { get; private set; }
		public int NetworkIndex { get; private set; }
		public TABGPlayerClient Occupant { get; private set; }
		public string SeatName { get; private set; }
		
		
		public Seat SeatReference { get; private set; }

		public TABGClientSeat(Seat s, int index, string seatName, bool driverSeat) {
			SeatReference = s;
			NetworkIndex = index;
			SeatName = seatName;
			DriverSeat = driverSeat;
		}

		public void EjectOccupant () {
			Occupant = null;
		}
		public void SetOccupant (TABGPlayerClient c) {
			Occupant = c;
		}
		public void UpdateSeatReference (Seat s) {
			s.SetNetworkIndex(NetworkIndex);
			SeatReference = s;
		}
	}
}
