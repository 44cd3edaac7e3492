/*
 * Keeps a current and a previous time transition and can blend Time.timeScale between them along
 * the current transition's curve. ChangeTimeMode and ResetTime both go through NewTime, which
 * moves the current transition to last and restarts the counter. ResetTime uses m_defaultTime with
 * a float.MaxValue duration.
 */
using System;
using UnityEngine;

public class TimeHandler : MonoBehaviour
{
    private float m_duration;
    private float m_counter;
    public TimeTransition m_defaultTime;
    private TimeTransition m_currentTime;
    private TimeTransition m_lastTime;
    private HasControl m_hasControl;

    private TimeTransition[] m_modes = new TimeTransition[2];

    private bool m_isDefaultTime = true;

    // Start is called before the first frame update
    void Start()
    {
        Time.timeScale = 1;
    }

    public void ChangeTimeMode(TimeTransition mode, float duration)
    {
        m_isDefaultTime = false;
        NewTime(mode, duration);
    }

    private void NewTime(TimeTransition mode, float duration)
    {
        m_lastTime = m_currentTime;
        m_currentTime = mode;
        m_duration = duration;
        m_counter = 0f;
    }

    public void ResetTime()
    {
        m_isDefaultTime = true;
        NewTime(m_defaultTime, float.MaxValue);
    }

    /// <summary>
    /// Counts unscaled time, so the blend keeps going while timeScale is near zero. Before the
    /// curve's last key time, the scale is lerped unclamped between the two transitions by the
    /// curve value; after it, the scale snaps to the current transition. A curve with no keys gives
    /// duration 0, so a positive counter yields infinity, clamps to 1 and snaps at once.
    /// </summary>
    private void EvalCurve()
    {
        Debug.Log("What");
        m_counter += Time.unscaledDeltaTime;
        float curveValue = m_currentTime.m_curve.Evaluate(m_counter);
        AnimationCurve curve = m_currentTime.m_curve;
        float curveDuration = curve.length > 0 ? curve[curve.length - 1].time : 0f;
        float progress = Mathf.Clamp01(m_counter / curveDuration);
        if (progress >= 1f)
        {
            Time.timeScale = m_currentTime.m_timeScale;
        }
        else
        {
            float timeScale = Mathf.LerpUnclamped(m_lastTime.m_timeScale, m_currentTime.m_timeScale, curveValue);
            Time.timeScale = timeScale;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    [Serializable]
    public class TimeTransition
    {
        public AnimationCurve m_curve;

        public float m_timeScale = .5f;

        public TimeTransition(float timeScale, AnimationCurve curve)
        {
            m_timeScale = timeScale;
            m_curve = curve;
        }
    }
}
