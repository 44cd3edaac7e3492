/*
 * The scroll wheel nudges the time scale by 0.3 per axis unit, kept within 0.01 to 1.
 */
using UnityEngine;

public class SlowMotion : MonoBehaviour
{
    void Update()
    {
        Time.timeScale += Input.GetAxis("Mouse ScrollWheel") * 0.3f;

        Time.timeScale = Mathf.Clamp(Time.timeScale, 0.01f, 1);
    }
}
