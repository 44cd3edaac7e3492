/*
 * Tracks one team's players, kill count and remaining lives, and builds a short team name from the
 * players' names. The name is rebuilt whenever a player is added or removed.
 */
namespace Landfall.Network
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class TeamWrapper
    {
        public TeamWrapper(byte index)
        {
            this.TeamIndex = index;
            this.PlayersInTeam = new List<TABGPlayerClient>();
        }

        public List<TABGPlayerClient> PlayersInTeam { get; private set; }

        public byte TeamIndex { get; private set; }

        public int Kills { get; private set; }

        public int LivesLeft { get; private set; }

        public string TeamName { get; private set; }

        public void AddPlayerToTeam(TABGPlayerClient client)
        {
            this.PlayersInTeam.Add(client);
            UpdateTeamName();
        }

        public void RemovePlayerFromTeam(TABGPlayerClient client)
        {
            this.PlayersInTeam.Remove(client);
            UpdateTeamName();
        }

        public void SetLives(int lives)
        {
            this.LivesLeft = lives;
        }

        public void AddKill()
        {
            this.Kills++;
        }

        /// <summary>
        /// int.MaxValue marks unlimited lives and is never decremented; any other value keeps
        /// counting down, below zero as well.
        /// </summary>
        public void AddDeath()
        {
            if (LivesLeft == int.MaxValue)
            {
                return;
            }
            this.LivesLeft--;
        }

        /// <summary>
        /// Sorts the player names with the default string comparer and joins the first two
        /// characters of each. Example: "Zed" and "Amy" give "AmZe", and a one-letter name adds a
        /// single character.
        /// </summary>
        private void UpdateTeamName()
        {
            TeamName = string.Empty;
            List<string> words = PlayersInTeam.Select(p => p.PlayerName).ToList();
            words.Sort();
            foreach (string word in words)
            {
                TeamName += word.Substring(0, Math.Min(2, word.Length));
            }
        }
    }
}
