/*
 * Fills one team box with a header holding the place and the upper-cased team name, one row per
 * player sorted by kills, and the team's kill total. Player rows are kept in m_PlayerScoresUI and
 * reused between calls. New rows are made from the prefab when the team has grown, and extra rows
 * are destroyed when it has shrunk.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Landfall.Network
{
    public class TeamStandingScoreboardUIHandler : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI m_TeamNameText;
        [SerializeField]
        TextMeshProUGUI m_KillsPerTeamText;

        [SerializeField]
        GameObject m_PlayerCell;

        private TABGPlayerClient[] m_PlayersInTeam;
        private TeamWrapper m_Teamwrapper;


        private List<PlayerStandingScoreboardHandler> m_PlayerScoresUI = new List<PlayerStandingScoreboardHandler>();
        public void Populate(TeamWrapper team, int place, TABGPlayerClient localPlayer)
        {
            DestroyBoard();            

            PopulatePlayersInTeam(team, place, localPlayer);
        }

        private void PopulatePlayersInTeam(TeamWrapper team, int place, TABGPlayerClient localPlayer)
        {
            // place comes from the caller zero-based, so place 0 shows as TEAM #1.
            m_TeamNameText.text = "TEAM #" + (place+1) + "   " + team.TeamName.ToUpper();
            m_Teamwrapper = team;
            // Rows are filled in this order, so the top row belongs to the player with the most
            // kills.
            m_PlayersInTeam = SortPlayersAccordingToKills(m_Teamwrapper.PlayersInTeam.ToArray());


            GameObject cell;
            TABGPlayerClient currentPlayer;

            int nrOfPlayers = m_PlayersInTeam.Length;





            Debug.Log("Populating TeamBox with: " + place + " : " + nrOfPlayers + " Players!");

            for (int i = 0; i < nrOfPlayers; ++i)
            {
                currentPlayer = m_PlayersInTeam[i];
                PlayerStandingScoreboardHandler aboard;
                if (i >= m_PlayerScoresUI.Count)
                {
                    cell = Instantiate(m_PlayerCell);
                    aboard = cell.GetComponent<PlayerStandingScoreboardHandler>();
                    m_PlayerScoresUI.Add(aboard);
                }
                else
                {
                    cell = m_PlayerScoresUI[i].gameObject;
                    aboard = cell.GetComponent<PlayerStandingScoreboardHandler>();
                }
                aboard.Populate(currentPlayer, localPlayer);

                // worldPositionStays is false, so the row keeps the prefab's local position and
                // scale when it moves under this box.
                cell.transform.SetParent(transform, false);

                cell.SetActive(true);
            }

            if (m_PlayerScoresUI.Count > nrOfPlayers)
            {
                int max = m_PlayerScoresUI.Count;

                // Surplus rows are removed from the end backward, so RemoveAt never shifts an
                // index that is still to be visited.
                for (int i = max - 1; i >= nrOfPlayers; i--)
                {
                    Destroy(m_PlayerScoresUI[i].gameObject);
                    m_PlayerScoresUI.RemoveAt(i);
                }
            }

            m_KillsPerTeamText.text = "KILLS: " + m_Teamwrapper.Kills;
        }

        void DestroyBoard()
        {
        }

        private TABGPlayerClient[] SortPlayersAccordingToKills(TABGPlayerClient[] p)
        {
            // The sort works in place: result is the same array as p, so the array the caller
            // passed in is reordered as well.
            TABGPlayerClient[] result = p;
            int N = result.Length;
            TABGPlayerClient temp;
            // This is a bubble sort by descending kills, and each pass moves the smallest
            // remaining count to position i. Example: kills 1, 3, 2 become 3, 2, 1. Equal counts
            // are never swapped, so ties keep their order.
            for (int i = N - 1; i >= 0; i--)
                for (int j = 0; j < i; j++)
                    if (result[j].NumberOfKills < result[j + 1].NumberOfKills)
                    {
                        temp = result[j];
                        result[j] = result[j + 1];
                        result[j + 1] = temp;
                    }
            return result;
        }
	}
}
