/*
 * Shows the team scoreboard while Q is held, or for a set real-time span when PhotonServerHandler
 * asks for it, and rebuilds it when team scores change. Each show starts the PopulateTeams
 * coroutine. It reads the current TeamStandings and fills one team cell per team in ranked order,
 * reusing cells from earlier runs and making new ones from the prefab as needed. After one frame
 * it rebuilds the layout and destroys surplus cells. m_ShallStayOpen makes Update ignore Q during
 * a timed show, so releasing the key cannot hide it early.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Landfall.Network
{
    public class ScoreboardUIHandler : MonoBehaviour
    {
        [SerializeField]
        GameObject m_ScoreBoardObject;

        [SerializeField]
        GameObject m_TeamBoxCell;

        [SerializeField]
        Transform m_BoxGridObject;

        [SerializeField]
        TextMeshProUGUI m_GoalText;

		[SerializeField]
		Color m_EnemyColor;
		[SerializeField]
		Color m_FriendlyColor;

        private PhotonServerHandler m_MultiplayerManager;

        private List<TeamStandingScoreboardUIHandler> m_TeamStandingsUI = new List<TeamStandingScoreboardUIHandler>();

		bool m_ShallStayOpen = false;

		void Awake()
		{
			HideScoreboard();

			// Looked up in Awake so that Start, which runs after every Awake, can register the
			// score and show callbacks on it.
			m_MultiplayerManager = FindObjectOfType<PhotonServerHandler>();
        }

        void Start()
        {
			m_MultiplayerManager.AddOnTeamScoresChanged(OnTeamBoardChanged);
			m_MultiplayerManager.AddShowScoreBoardAction(ShowForSeconds);
        }

        // Update is called once per frame
        void Update()
        {
			if (m_ShallStayOpen)
				return;

            if (Input.GetKeyDown(KeyCode.Q))
            {
                ShowScoreboard();
            }
            if (Input.GetKeyUp(KeyCode.Q))
            {
                HideScoreboard();
            }
        }

        void HideScoreboard()
        {
            m_ScoreBoardObject.SetActive(false);
        }
        void ShowScoreboard()
        {
            Populate();

            Finished();
        }

        void Finished()
        {
            m_ScoreBoardObject.SetActive(true);
        }

        void Populate()
        {
            StartCoroutine(PopulateTeams());
        }

        IEnumerator PopulateTeams()
        {
            TeamStandings currentStandings = m_MultiplayerManager.GetTeamStandings();

            m_GoalText.text = "GET " + currentStandings.KillsToWin + " KILLS";
            int nrOfTeams = currentStandings.GetNumberOfTeams();
            int localTeamIndex;
            // GetTopTeams returns localTeamIndex, and the loop below compares it with i+1, so it
            // is treated as one-based there.
            List<TeamWrapper> teams = currentStandings.GetTopTeams(nrOfTeams, m_MultiplayerManager.LocalPlayer.GroupIndex, out localTeamIndex);
            Debug.Log("Populating Scoreboard with: " + nrOfTeams + " Teams!");

            for (int i = 0; i < nrOfTeams; i++)
            {
                TeamWrapper wrapper = m_MultiplayerManager.GetPlayersInTeam(teams[i].TeamIndex);
                GameObject currentTeamCell;
                TeamStandingScoreboardUIHandler currentTeamUIStanding;
                // Index i reuses the cell kept in m_TeamStandingsUI from an earlier run; only
                // positions past the end of that list create a new cell from the prefab.
                if (i >= m_TeamStandingsUI.Count)
                {
                    currentTeamCell = Instantiate(m_TeamBoxCell);
                    currentTeamUIStanding = currentTeamCell.GetComponent<TeamStandingScoreboardUIHandler>();
                    m_TeamStandingsUI.Add(currentTeamUIStanding);
                }
                else
                {
                    currentTeamUIStanding = m_TeamStandingsUI[i];
                    currentTeamCell = currentTeamUIStanding.gameObject;
                }
                currentTeamUIStanding.Populate(wrapper, i, m_MultiplayerManager.LocalPlayer);

                // Example: with localTeamIndex 2, the cell at i = 1 (second place) gets the
                // friendly color and every other cell gets the enemy color.
                if (i == localTeamIndex-1)
				{
					currentTeamCell.GetComponent<Image>().color = m_FriendlyColor;
				}
				else
				{
					currentTeamCell.GetComponent<Image>().color = m_EnemyColor;
				}
				
                // worldPositionStays is true, so localScale is reset to one right after, undoing
                // any scale change from reparenting into the grid.
                currentTeamCell.transform.SetParent(m_BoxGridObject, true);
                currentTeamCell.transform.localScale = Vector3.one;

                currentTeamCell.SetActive(true);
            }
            // Waiting one frame lets the newly activated cells take part in the layout before the
            // vertical group and canvases are recomputed.
            yield return 0;

            m_BoxGridObject.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();

            Canvas.ForceUpdateCanvases();

            // Example: 5 cells left from a previous run and 3 teams now means indices 4 and then 3
            // are destroyed, going backward so RemoveAt shifts no index still to be visited.
            if (m_TeamStandingsUI.Count > nrOfTeams)
            {
                int max = m_TeamStandingsUI.Count;
                for (int i = max - 1; i >= nrOfTeams; i--)
                {
                    Destroy(m_TeamStandingsUI[i].gameObject);
                    m_TeamStandingsUI.RemoveAt(i);
                }
            }

            m_MultiplayerManager.AddOnScoresChangedAction(OnTeamBoardChanged);
        }

        private IEnumerator WaitFramesThen(int frames, System.Action a)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return 0;
            }
            a.Invoke();
        }

        void OnTeamBoardChanged()
        {
            // Once the game has ended, score changes no longer rebuild the board.
            if(m_MultiplayerManager.GameEnded) {
                return;
            }
            Populate();
        }


		public void ShowForSeconds(float time)
		{
			StartCoroutine(ShowForSecondsCoroutine(time));
		}

		IEnumerator ShowForSecondsCoroutine(float time)
		{
			// Set before showing, so Update ignores Q until the timer ends; WaitForSecondsRealtime
			// keeps the span independent of time scale.
			m_ShallStayOpen = true;
			ShowScoreboard();
			yield return new WaitForSecondsRealtime(time);
			HideScoreboard();
			m_ShallStayOpen = false;
		}
    }
}
