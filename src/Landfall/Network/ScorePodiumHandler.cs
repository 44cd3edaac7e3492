using System.Collections.Generic;
using TABGPhoton.Common;
using TMPro;
using UnityEngine;

namespace Landfall.Network
{
    public class ScorePodiumHandler : MonoBehaviour
    {
        GameObject[] m_Podiums = null;
        PhotonServerHandler m_ServerHandler = null;

        void Awake ()
        {
            m_ServerHandler = FindObjectOfType<PhotonServerHandler>();

            // Find and add all podiums.
            int childCount = transform.childCount;
            m_Podiums = new GameObject[childCount];

            for (int i = 0; i < childCount; i++)
            {
                m_Podiums[i] = transform.GetChild(i).gameObject;
                m_Podiums[i].SetActive(false);
            }
        }

        public void Populate (List<TABGPlayerClient> players)
        {
            int playerCount = players.Count;

            for (int i = 0; i < playerCount; i++)
            {
                GameObject podium = m_Podiums[i];
                TABGPlayerClient player = players[i];

                // Get the name and show the podium.
                TABGPlayerClient playerInfo = players[i];
                podium.GetComponentInChildren<TextMeshPro>(true).text = playerInfo.PlayerName.ToUpper();
                podium.SetActive(true);

                // Spawn a new player on top of the podium.
                GameObject playerObject = SpawnPodiumPlayer(m_ServerHandler, players[i], podium.transform.position, podium.transform.rotation);
            }
        }

        GameObject SpawnPodiumPlayer (PhotonServerHandler serverHandler, TABGPlayerClient player, Vector3 pos, Quaternion rot)
		{
            // Instantiate the player object. Get the Network player.
            GameObject playerObject = Instantiate(serverHandler.PlayerObject, pos, rot);
            NetworkPlayer networkPlayer = playerObject.FetchComponent<NetworkPlayer>();

            // Set the server and local control of the player object.
            networkPlayer.GetControl(serverHandler, false, player);

            // Change their team color dependant on whether or not the player is not on the same gru as the local player.
            if (player.GroupIndex != serverHandler.LocalPlayer.GroupIndex)
            {
                PlayerMaterialSwapper swapper = playerObject.GetComponent<PlayerMaterialSwapper>();
                swapper.SetMaterial(serverHandler.EnemyMaterial);
            }

            CharacterGearHandler gearHandler = playerObject.GetComponent<CharacterGearHandler>();

            if (gearHandler == null)
            {
                Debug.LogError("No GearHandler can be found on player: " + player.PlayerName, playerObject);
                return null;
            }

            // Remove all gear.
            gearHandler.RemoveAllGear();

            // Attach gear.
            gearHandler.AttachGear(player.GearData);
           
            // Attach gun object.
            if(player.WeaponType != int.MaxValue && LootDatabase.Instance.HasDataEntry(player.WeaponType))
			{
                GameObject gun = Instantiate(LootDatabase.Instance.GetDataEntry(player.WeaponType).prefab);

                Pickup pickup = gun.GetComponent<Pickup>();
                InteractionHandler interactionHandler = playerObject.GetComponent<InteractionHandler>();
                interactionHandler.NetworkPickUpWIthDelay(2, pickup);
			}
            return playerObject;
        }
    }
}
