/*
 * Each LateUpdate, stretches a two-point LineRenderer from parent to this object, with its width
 * following curve over the seconds since start. Without a parent, point 0 keeps its last value.
 */
using UnityEngine;

public class TrailAnimation : MonoBehaviour
{
    LineRenderer trail;
    float counter;
    public AnimationCurve curve;
    public Transform parent;

    // Use this for initialization
    void Start()
    {
        trail = this.GetComponent<LineRenderer>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        counter += Time.deltaTime;
        trail.widthMultiplier = curve.Evaluate(counter);
        if (parent)
        { trail.SetPosition(0, parent.transform.position); }
        trail.SetPosition(1, this.transform.position);
    }
}
