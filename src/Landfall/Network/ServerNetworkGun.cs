/*
 * Pairs a NetworkGun reference with integer chunk X and Z coordinates.
 */
using UnityEngine;

namespace Landfall.Network
{
	public class ServerNetworkGun : MonoBehaviour
	{
		public NetworkGun NetGun { get; private set; }

		public int ChunkPositionX = 0;
		public int ChunkPositionZ = 0;
	}
}
