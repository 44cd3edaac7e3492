/*
 * Keeps a timed kill feed in one TextMeshProUGUI, where each kill becomes a coloured line shown
 * for four real-time seconds. AddFeedObject builds the line and starts one coroutine per entry.
 * That coroutine only queues the entry in m_ObjectsToRemove. PrintFeed, run every frame from
 * Update, drops the queued entries from m_FeedObjects and rewrites the whole text from the rest.
 * FeedObject wraps each line in a white colour tag whose alpha is HexAlpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

namespace Landfall.Network
{
	public class FeedObject
	{
		private string m_Msg;
		public string HexAlpha;

		public FeedObject(string msg)
		{
			m_Msg = msg;
			HexAlpha = "ff";
		}
		public string Message
		{
			// The tag is rebuilt on every read, so a change to HexAlpha appears at the next
			// PrintFeed.
			get {return "<color=#ffffff" + HexAlpha + ">" + m_Msg + "</color>";}
		}
	}

	public class KillFeedUI : MonoBehaviour 
	{
		private TextMeshProUGUI m_Text;
		private TABGPlayerClient m_LocalPlayer;
		private List<FeedObject> m_ObjectsToRemove = new List<FeedObject>();
		private List<FeedObject> m_FeedObjects = new List<FeedObject>();

        private void Awake()
        {
            m_Text = GetComponent<TextMeshProUGUI>();
            m_Text.text = string.Empty;
        }

        private void Start()
        {
            var serverHandler = FindObjectOfType<PhotonServerHandler>();

            if (serverHandler) // doesnt exist in battles
                m_LocalPlayer = serverHandler.LocalPlayer;

        }

        private void Update()
        {
            PrintFeed();
        }

        public void AddFeedObject(TABGPlayerClient attacker, TABGPlayerClient victim, int w)
        {

            string attackerName;
            string victimName;
            string weapon = "Killed";
            // The verb is the loot prefab name when w has a database entry, "Punch" for
            // int.MinValue, and "Killed" otherwise. An index with no entry therefore gives
            // "attacker Killed victim".
            if (LootDatabase.Instance.HasDataEntry(w))
            {
                weapon = LootDatabase.Instance.GetDataEntry(w).prefab.name;
            }
            else if (w == int.MinValue) // from punchKill
			{
                weapon = "Punch";
            }

            // Give different color for local players
            // Yellow
            if (attacker.PlayerIndex == m_LocalPlayer.PlayerIndex)
            {
                attackerName = ColorText(ColorFeedMarking.Self, attacker.PlayerName);
            }
            // Red
            else if (attacker.GroupIndex == m_LocalPlayer.GroupIndex)
            {
                attackerName = ColorText(ColorFeedMarking.Friendly, attacker.PlayerName);
            }
            // Blue
            else
            {
                attackerName = ColorText(ColorFeedMarking.Enemy, attacker.PlayerName);
            }

            if (victim.PlayerIndex == m_LocalPlayer.PlayerIndex)
            {
                victimName = ColorText(ColorFeedMarking.Self, victim.PlayerName);
            }
            else if (victim.GroupIndex == m_LocalPlayer.GroupIndex)
            {
                victimName = ColorText(ColorFeedMarking.Friendly, victim.PlayerName);
            }
            else
            {
                victimName = ColorText(ColorFeedMarking.Enemy, victim.PlayerName);
            }

            string textLine = attackerName + " " + weapon + " " + victimName;

            AddFeedObject(textLine);
        }

        private void AddFeedObject(string textLine)
        {
            Debug.Log("Adding killfeedObject: " + textLine);
            var objToAdd = new FeedObject(textLine);

            m_FeedObjects.Add(objToAdd);
            // Each entry gets its own coroutine timer.
            StartCoroutine(AlphaCourotine(objToAdd));
        }


        void PrintFeed()
        {
            // The text is rebuilt from scratch each frame, after the queued removals have been
            // applied.
            m_Text.text = string.Empty;
            int count = m_ObjectsToRemove.Count;

            for (int i = count - 1; i >= 0; i--)
            {
                var fc = m_ObjectsToRemove[i];

                m_FeedObjects.Remove(fc);
            }

            count = m_FeedObjects.Count;

            for (int i = 0; i < count; i++)
            {
                m_Text.text += m_FeedObjects[i].Message + "\n";
            }
        }

        private IEnumerator AlphaCourotine(FeedObject obj)
        {
            Debug.Log("Waiting to remove msg: " + obj.Message);
            // WaitForSecondsRealtime ignores Time.timeScale, so entries expire on time even while
            // the game is slowed or paused.
            yield return new WaitForSecondsRealtime(4f);
            Debug.Log("Waited 4 seconds: Removing: " + obj.Message);
            RemoveFeedObject(obj);
        }

        void RemoveFeedObject(FeedObject obj)
        {
            // Removal is only queued here, so m_FeedObjects changes only inside PrintFeed.
            m_ObjectsToRemove.Add(obj);
        }

		private string ColorText(ColorFeedMarking marking, string txt)
        {
			string color = string.Empty;

			switch (marking)
			{
				case ColorFeedMarking.Self:
					color = "<color=#ffff00ff>";
					break;
				case ColorFeedMarking.Friendly:
					color = "<color=#800000ff>";
					break;
				case ColorFeedMarking.Enemy:
					color = "<color=#0000a0ff>";
					break;
                default:
					break;
			}

			return color + txt + "</color>";
        }
	}
}
