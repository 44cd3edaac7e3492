/*
 * In Awake, activates one of two wall objects. Outside a network match the team walls are shown.
 * In a network match, the current room's match-mode property picks them: SOLO shows the solo
 * walls, SQUAD shows the team walls, and any other mode falls back to the solo walls.
 */
using UnityEngine;

namespace Landfall.Network
{
    public class TeamSoloSelectorBrawl : MonoBehaviour {

        [SerializeField] private GameObject m_TeamWalls = null;
        [SerializeField] private GameObject m_SoloWalls = null;

        // Use this for initialization
        void Awake ()
        {
            // Both walls are deactivated first, so only the chosen set is active, whatever state
            // they had in the scene.
            m_SoloWalls.SetActive(false);
            m_TeamWalls.SetActive(false);

            if (!PhotonServerConnector.IsNetworkMatch)
            {
                m_TeamWalls.SetActive(true);
                return;
            }

            MatchMode mode = MatchMode.SOLO;
            mode = (MatchMode)PhotonServerConnector.Client.CurrentRoom.CustomProperties[TABGPhoton.Common.TABGKeys.MATCHMODE_KEY];

            switch (mode)
            {
                case MatchMode.SOLO:
                    m_SoloWalls.SetActive(true);
                    break;
                case MatchMode.SQUAD:
                    m_TeamWalls.SetActive(true);
                    break;
                default:
                    m_SoloWalls.SetActive(true);
                    break;
            }
        }
    }
}
