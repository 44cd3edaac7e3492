using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class CodeAnimationTABG : MonoBehaviour
{
    public AnimationCurve curve;
    public bool x = true, y = true, z = true;
    public bool playOnEnable;
    public bool useUnscaledTime = true;
    public bool loop;
    public UnityEvent endAnimationEvent;

    private Vector3 m_startScale;
    private bool m_hasStartScale;

    private void Awake()
    {
        m_startScale = transform.localScale;
        m_hasStartScale = true;
    }

    private void OnEnable()
    {
        if (playOnEnable)
        {
            Play();
        }
    }

    public void Play()
    {
        if (!m_hasStartScale)
        {
            Awake();
        }
        if (!gameObject.activeInHierarchy)
        {
            Apply(Evaluate(EndTime()));
            return;
        }
        StopAllCoroutines();
        StartCoroutine(PlayAnimation());
    }

    private IEnumerator PlayAnimation()
    {
        float end = EndTime();
        float t = 0f;
        while (t < end)
        {
            Apply(Evaluate(t));
            yield return null;
            t += useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        }
        Apply(Evaluate(end));
        if (endAnimationEvent != null)
        {
            endAnimationEvent.Invoke();
        }
        if (loop && end > 0f)
        {
            Play();
        }
    }

    private float EndTime()
    {
        return curve != null && curve.length > 0 ? curve.keys[curve.length - 1].time : 0f;
    }

    private float Evaluate(float time)
    {
        return curve != null && curve.length > 0 ? curve.Evaluate(time) : 1f;
    }

    private void Apply(float value)
    {
        transform.localScale = new Vector3(
            x ? m_startScale.x * value : m_startScale.x,
            y ? m_startScale.y * value : m_startScale.y,
            z ? m_startScale.z * value : m_startScale.z);
    }
}
