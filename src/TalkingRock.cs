using TMPro;
using UnityEngine;

public class TalkingRock : MonoBehaviour
{
    public GameObject textRoot;
    public float showTime = 10f;

    private TMP_Text m_text;
    private bool m_landed;
    private float m_timeLeft;

    public void Init(string text)
    {
        m_text = GetComponentInChildren<TMP_Text>(true);
        if (m_text)
        {
            m_text.text = text;
        }
        if (textRoot)
        {
            textRoot.SetActive(false);
        }
    }

    public void Collision(Vector3 normal)
    {
        if (m_landed)
        {
            return;
        }
        m_landed = true;
        if (textRoot)
        {
            textRoot.SetActive(true);
            textRoot.transform.rotation = Quaternion.FromToRotation(Vector3.up, normal) * Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
        }
        m_timeLeft = showTime;
    }

    private void Update()
    {
        if (!m_landed)
        {
            return;
        }
        m_timeLeft -= Time.deltaTime;
        if (m_timeLeft <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
