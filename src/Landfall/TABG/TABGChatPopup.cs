using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Landfall.TABG
{
    public class TABGChatPopup : MonoBehaviour
    {
        public float showTime = 5f;

        private TMP_Text m_text;
        private Text m_uiText;
        private float m_timeLeft;

        private void Awake()
        {
            m_text = GetComponentInChildren<TMP_Text>(true);
            m_uiText = GetComponentInChildren<Text>(true);
            SetVisible(false);
        }

        public void NewMessage(string message)
        {
            if (m_text)
            {
                m_text.text = message;
            }
            if (m_uiText)
            {
                m_uiText.text = message;
            }
            m_timeLeft = showTime;
            SetVisible(true);
        }

        private void Update()
        {
            if (m_timeLeft <= 0f)
            {
                return;
            }
            m_timeLeft -= Time.deltaTime;
            if (m_timeLeft <= 0f)
            {
                SetVisible(false);
            }
        }

        private void SetVisible(bool visible)
        {
            if (m_text)
            {
                m_text.enabled = visible;
            }
            if (m_uiText)
            {
                m_uiText.enabled = visible;
            }
        }
    }
}
