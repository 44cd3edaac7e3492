/*
 * Copies the four angular limits of a JointSettings onto a ConfigurableJoint.
 */
using UnityEngine;

public static class JointUtilities
{
    public static void SetJointSettings(JointSettings settings, ConfigurableJoint jointToConfigure)
    {
        if (jointToConfigure != null)
        {
            // Each SoftJointLimit is a struct returned by value, so it is read, given a new limit
            // and written back, keeping its other fields. A null joint is skipped, but null
            // settings throw.
            SoftJointLimit jointLimit = jointToConfigure.lowAngularXLimit;
            jointLimit.limit = settings.minX;
            jointToConfigure.lowAngularXLimit = jointLimit;
            jointLimit = jointToConfigure.highAngularXLimit;
            jointLimit.limit = settings.maxX;
            jointToConfigure.highAngularXLimit = jointLimit;
            jointLimit = jointToConfigure.angularYLimit;
            jointLimit.limit = settings.limitY;
            jointToConfigure.angularYLimit = jointLimit;
            jointLimit = jointToConfigure.angularZLimit;
            jointLimit.limit = settings.limitZ;
            jointToConfigure.angularZLimit = jointLimit;
        }
    }
}
