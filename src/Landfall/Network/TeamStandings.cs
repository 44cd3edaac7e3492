/*
 * Holds the teams of a match, each keyed by a byte team index, together with the match-wide lives
 * and kill target, and ranks teams by kills. AddTeam returns the existing wrapper for a known
 * index, so each index has at most one team. InitLives pushes the lives count only onto teams that
 * exist when it is called.
 */
namespace Landfall.Network
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class TeamStandings
    {
        /// <summary>
        /// Kept in insertion order; index lookups are a linear search.
        /// </summary>
        private List<TeamWrapper> teams;

        public TeamStandings()
        {
            this.teams = new List<TeamWrapper>();
        }

        public int NumberOfLives { get; private set; }

        public ushort KillsToWin { get; private set; }

        public void InitKillsToWin(ushort kills)
        {
            this.KillsToWin = kills;
        }

        public void InitLives(int lives)
        {
            // Teams added after this call are not given these lives and keep their own LivesLeft.
            NumberOfLives = lives;
            int count = teams.Count;
            for (int i = 0; i < count; i++)
            {
                this.teams[i].SetLives(this.NumberOfLives);
            }
        }

        /// <summary>
        /// Idempotent: a second call with the same index returns the first wrapper unchanged.
        /// </summary>
        public TeamWrapper AddTeam(byte t)
        {
            TeamWrapper teamWithIndex = this.GetTeamWithIndex(t);
            if (teamWithIndex != null)
            {
                return teamWithIndex;
            }
            teamWithIndex = new TeamWrapper(t);
            this.teams.Add(teamWithIndex);
            return teamWithIndex;
        }

        public void RemoveTeam(byte t)
        {
            TeamWrapper teamWithIndex = this.GetTeamWithIndex(t);
            if (teamWithIndex != null)
            {
                this.teams.Remove(teamWithIndex);
            }
        }

        public TeamWrapper GetTeamWithIndex(byte index)
        {
            return this.teams.Find(t => t.TeamIndex == index);
        }

        public int GetNumberOfTeams()
        {
            return this.teams.Count;
        }

        /// <summary>
        /// Sorts teams by kills in descending order; equal kills keep insertion order because
        /// OrderByDescending is stable. localTeam is the 1-based rank of the local team, or the
        /// team count if that team is not found. Example: teams with 5, 9 and 2 kills and the
        /// 2-kill team as local give localTeam 3, and asking for 2 top teams returns the 9 and 5
        /// teams.
        /// </summary>
        public List<TeamWrapper> GetTopTeams(int nrOfTopTeams, int localTeamIndex, out int localTeam)
        {
            var sortedTwoList = teams.OrderByDescending(t => t.Kills).ToList();
            var count = sortedTwoList.Count;
            localTeam = sortedTwoList.Count;
            for (int j = 0; j < count; j++)
            {
                if (sortedTwoList[j].TeamIndex == localTeamIndex)
                {
                    localTeam = j + 1;
                    break;
                }
            }
            var returnList = new List<TeamWrapper>();
            int nrOfTeams = nrOfTopTeams;
            // Asking for more teams than exist returns them all; a count of zero or less returns
            // an empty list.
            if (nrOfTeams >= count)
            {
                nrOfTeams = count;
            }
            for (int i = 0; i < nrOfTeams; i++)
            {
                returnList.Add(sortedTwoList[i]);
            }
            return returnList;
        }
    }
}
