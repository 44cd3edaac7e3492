/*
 * Fills one player row in a team's scoreboard box. Populate stores the given client and marks the
 * row as local when its PlayerIndex matches the local player's, then writes the name and a
 * kills/deaths line. The row's Image is fetched on the first Populate. Its original color, forced
 * opaque, is kept so a reused row can switch back from the local tint to its normal color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Landfall.Network
{
    public class PlayerStandingScoreboardHandler : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI m_PlayerNameText;
        [SerializeField]
        TextMeshProUGUI m_PlayerStatsText;

        private Image m_Image;
        private TABGPlayerClient m_Player;

        private Color m_OGColor;

        private bool m_Local;
        private bool m_Inited;

        private const string BLANK_SPACE = "               ";
        /// <summary>
        /// This value is prefixed with '#' and parsed each time the local row is tinted; alpha is
        /// then forced to 1 whatever the string holds.
        /// </summary>
        private string LOCAL_COLOR_HEX = "B2B2B2FF";

        void Init()
        {
            m_Image = GetComponent<Image>();
            m_OGColor = m_Image.color;
            m_OGColor.a = 1f;
            m_Inited = true;
        }
        public void Populate(TABGPlayerClient client, TABGPlayerClient localPlayer)
        {
            if (!m_Inited)
            {
                Init();
            }
            m_Player = client;

            if (m_Player.PlayerIndex == localPlayer.PlayerIndex)
            {
                m_Local = true;
            }
            else
            {
                m_Local = false;
            }

            SetPlayerName();
            SetPlayerStats();
        }

        private void SetPlayerName()
        {
            m_PlayerNameText.text = m_Player.PlayerName;

            if (m_Local)
            {
                Color clr = new Color();

                bool x = ColorUtility.TryParseHtmlString("#" + LOCAL_COLOR_HEX, out clr);
                clr.a = 1f;
                m_Image.color = clr;
            }
            else
            {
                // Rows are repopulated with new clients, so a row that showed the local player
                // earlier needs this reset, or it would keep the local tint.
                m_Image.color = m_OGColor;
            }

        }

        private void SetPlayerStats()
        {
            m_PlayerStatsText.text = "KILLS: " + m_Player.NumberOfKills + BLANK_SPACE + "DEATHS: " +
                m_Player.NumberOfDeaths;
        }
	}
}
