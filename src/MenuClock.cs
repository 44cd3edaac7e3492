/*
 * Static menu clock advanced by unscaled time, so it keeps running when the time scale is 0. Each
 * frame adds at most 0.03 s, and frames longer than 0.2 s add nothing.
 */
using UnityEngine;

public class MenuClock : MonoBehaviour
{
    public static float CurrentTime = 0;

    void Start()
    {
    }

    void Update()
    {
        if (Time.unscaledDeltaTime > 0.2f)
        {
            return;
        }

        CurrentTime += Mathf.Clamp(Time.unscaledDeltaTime, 0, 0.03f);
    }
}
