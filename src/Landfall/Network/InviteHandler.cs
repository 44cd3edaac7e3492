/*
 * Fills a UI grid with one button per friend and sends a game invite when a button is clicked.
 * Each time the object is enabled, it asks the first PhotonServerConnector in the scene for
 * friends and passes OnFriendsRecieved as the callback. That callback clears the grid,
 * instantiates a cell for each Steam ID, labels the cell with the uppercased persona name, and
 * wires its button to InviteFriend.
 */
using Steamworks;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Landfall.Network
{
    public class InviteHandler : MonoBehaviour
    {
        [SerializeField] private Transform m_Grid;
        [SerializeField] private GameObject m_CellPrefab;


        private void OnEnable()
        {
            FindObjectOfType<PhotonServerConnector>().SearchForFriends(OnFriendsRecieved);
        }

        private void OnFriendsRecieved(List<CSteamID> friendNames)
        {
            ClearGrid();

            GameObject newCell;

            // Build Friends Grid
            for (int i = 0; i < friendNames.Count; i++)
            {
                Debug.Log(i + " : " + friendNames[i]);
                // Instantiate & Setup Cell
                newCell = Instantiate(m_CellPrefab);
                // The ID is copied into a local inside the loop, so each click listener captures
                // its own friend rather than the shared loop index.
                CSteamID friendID = friendNames[i];
                string friendName = SteamFriends.GetFriendPersonaName(friendID);
                newCell.GetComponentInChildren<TextMeshProUGUI>(true).text = friendName.ToUpper();
                newCell.GetComponentInChildren<Button>(true).onClick.AddListener(() => { InviteFriend(friendID); });

                // Passing false keeps the prefab's local layout values instead of converting them
                // into the grid's space.
                newCell.transform.SetParent(m_Grid, false);
                newCell.SetActive(true);
            }
        }
        private void ClearGrid()
        {
            int count = m_Grid.childCount;
            for (int i = 0; i < count; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay
                // valid throughout this loop.
                Destroy(m_Grid.GetChild(i).gameObject);
            }
        }
        private void InviteFriend(CSteamID friendID)
        {
            FindObjectOfType<PhotonServerConnector>().InviteFriendToGame(friendID);
        }
    }
}
