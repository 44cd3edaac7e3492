/*
 * Inspector-editable angular limits: an X twist range from minX to maxX, plus single Y and Z
 * limits, applied by JointUtilities.
 */
using System;

[Serializable]
public class JointSettings
{
    public JointSettings()
    {
    }

    [UnityEngine.Header("X")]
    public float minX;
    public float maxX;
    [UnityEngine.Header("Y")]
    public float limitY;
    [UnityEngine.Header("z")]
    public float limitZ;
}
