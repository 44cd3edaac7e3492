/*
 * Keeps a list of feed messages that each lose life by frame time; the manager ticks them every
 * Update, removes spent ones and calls FeedUpdated after each add or removal.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Landfall.Network {
    /// <summary>
    /// A message in the feed.
    /// </summary>
    public class FeedMessage {
        public string Message { get; private set; }
        public float Life { get; private set; }

        public FeedMessage (string msgBody) {
        }
        /// <summary>
        /// Life drops by the passed seconds, and TickFeed treats zero or below as expired.
        /// </summary>
        public void Tick (float tick) {
            Life -= tick;
        }
    }

    /// <summary>
    /// Manages all the messages in the feed.
    /// </summary>
    public class FeedManager : MonoBehaviour {
        const float FEED_MSG_LIFE = 5;
        List<FeedMessage> m_FeedMessages;

        [SerializeField]
        Transform m_FeedGrid;
        
        void Awake () {
            m_FeedMessages = new List<FeedMessage>();
        }

        void Update () {
            TickFeed();
        }

        void TickFeed () {
            FeedMessage msg;
            var count = m_FeedMessages.Count;
            // Walking backwards keeps the loop valid while RemoveMessage shrinks the list, since
            // only items already visited shift down.
            for(int i = count-1; i >= 0; i--) {
                msg = m_FeedMessages[i];
                msg.Tick(Time.deltaTime);
                if(msg.Life <= 0) {
                    RemoveMessage(msg);
                }
            }
        }

        void RemoveMessage (FeedMessage msg) {
            m_FeedMessages.Remove(msg);
            FeedUpdated();
        }

        /// <summary>
        /// The message is appended, so the list stays in insertion order, oldest first.
        /// </summary>
        public void AddMessage(string newMsg) {
            FeedMessage fm = new FeedMessage(newMsg);
            m_FeedMessages.Add(fm);
            FeedUpdated();
        }
        void FeedUpdated () {
            foreach(var message in m_FeedMessages) {
                
            }
        }
    }
}
