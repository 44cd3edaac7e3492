/*
 * Drives the lobby's player slots from the member list. Start clears slots 1 to 3. Each
 * MembersUpdated call matches players by PhotonID and clears the slots of players who are gone. It
 * then gives new players the first free slot and refreshes gear and ready state for players
 * already known. Finally every joined slot is redrawn. A slot is shown by putting its renderers on
 * layer 0 and hidden by putting them on layer 20, with the name text and ready ball following.
 */
using System.Collections.Generic;
using System.Linq;
using Landfall.Network;
using TMPro;
using UnityEngine;

public class PlayerVisibility : MonoBehaviour
{
    public Transform[] players;
    public TextMeshProUGUI[] playerNames;
    public GameObject[] playerBalls;
	
    /// <summary>
    /// Maps each joined player's wrapper to its slot index. Lookups compare PhotonID, because
    /// incoming wrappers are different objects from the stored keys.
    /// </summary>
    private Dictionary<SteamPlayerWrapper, int> m_JoinedPlayers = new Dictionary<SteamPlayerWrapper, int>();

    private void Start()
    {
        for(var i = 1; i < 4; i++) DisablePlayer(i);
    }

    public void EnablePlayer(int playerID, SteamPlayerWrapper player = null)
    {
        foreach(var r in players[playerID].GetComponentsInChildren<Renderer>()) r.gameObject.layer = 0;
        playerNames[playerID].text = player.PlayerName;
        playerBalls[playerID].SetActive(player.Ready);
    }
	
    public void DisablePlayer(int playerID)
    {
        // Counterpart of EnablePlayer: moves the renderers to layer 20, clears the name and hides
        // the ready ball.
        foreach(var r in players[playerID].GetComponentsInChildren<Renderer>()) r.gameObject.layer = 20;
        playerNames[playerID].text = string.Empty;
        playerBalls[playerID].SetActive(false);
    }

    public void MembersUpdated(List<SteamPlayerWrapper> otherPlayers)
    {
        // Departed players are collected first and removed after the loop, because a Dictionary
        // cannot be changed while it is being enumerated.
        var removeList = new List<SteamPlayerWrapper>();
        
        foreach(var kvp in m_JoinedPlayers)
        {
            var index = kvp.Value;
            var player = kvp.Key;
            var isStillHere = otherPlayers.Find(p => p.PhotonID == player.PhotonID);

            if(isStillHere == null)
            {
                DisablePlayer(index);
                removeList.Add(player);
                Debug.Log("Player: " + player.PlayerName + " Is no loonger with us...");
            }
        }

        var r = removeList.Count;
        for(var i = 0; i < r; i++) m_JoinedPlayers.Remove(removeList[i]);

        var l = otherPlayers.Count;
        for(var i = 0; i < l; i++)
        {
            var isPlayerInside = IsPlayerInside(otherPlayers[i], out var index);
            if(!isPlayerInside)
            {
                Debug.Log("New Player: " + otherPlayers[i].PlayerName);
                AddNewPlayer(otherPlayers[i]);
                IsPlayerInside(otherPlayers[i], out index);
                UpdateGearForPlayer(index, otherPlayers[i].GearData);
            }
            else
            {
                UpdateGearForPlayer(index, otherPlayers[i].GearData);
                // The ready flag is copied onto the stored key, because that is the object
                // ShowPlayers reads when it redraws the slot.
                var ready = m_JoinedPlayers.Keys.First(s => s.PhotonID == otherPlayers[i].PhotonID);
                ready.UpdateReady(otherPlayers[i].Ready);
            }
        }

        // Every joined slot is redrawn, not only the new ones, so names and ready balls stay
        // current.
        ShowPlayers();
    }

    private bool IsPlayerInside(SteamPlayerWrapper player, out int index)
    {
        foreach(var kvp in m_JoinedPlayers)
        {
            if(kvp.Key.PhotonID == player.PhotonID)
            {
                index = kvp.Value;
                return true;
            }
        }

        index = -1;
        return false;
    }

    private void ShowPlayers()
    {
        foreach(var kvp in m_JoinedPlayers) EnablePlayer(kvp.Value, kvp.Key);
    }

    private void AddNewPlayer(SteamPlayerWrapper player)
    {
        var index = GetNewPlayerIndex();
        Debug.Log("Adding new player with index: " + index);
        m_JoinedPlayers.Add(player, index);
    }

    /// <summary>
    /// Returns the lowest slot from 1 to 3 that no joined player holds. For example, with slots 1
    /// and 3 taken it returns 2, and with all three taken it returns -1.
    /// </summary>
    private int GetNewPlayerIndex()
    {
        const int minIndex = 1;
        const int maxIndex = 4;
        
        for(var i = minIndex; i < maxIndex; i++)
        {
            if(!m_JoinedPlayers.ContainsValue(i)) return i;
        }

        Debug.LogError("Cant find index for new player, all is full!??");
        return -1;
    }

    private void UpdateGearForPlayer(int index, int[] gearData)
    {
        Debug.Log("Updating gear for player: " + index);
        var player = players[index];
        var gearHandler = player.GetComponent<CharacterGearHandler>();

        // Gear is cleared before reattaching, so each update shows exactly the incoming gear list.
        gearHandler.RemoveAllGear();
        gearHandler.AttachGear(gearData);
    }
}
