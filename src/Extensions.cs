/*
 * Vector3 helpers for movement: flattening to the ground plane, a near-zero test, clamping to unit
 * length while reporting the original length, and turning a vector into a transform's heading.
 */
using UnityEngine;

public static class Extensions
{
    public static Vector3 onlyXZ(this Vector3 vector3)
    {
        vector3.y = 0;
        return vector3;
    }

    public static bool isZero(this Vector3 vector3)
    {
        // Squared length under 1e-10 means length under 1e-5, with no square root.
        return vector3.sqrMagnitude < 0.0000000001f;
    }

    public static Vector3 clamped(this Vector3 vector3, out float magnitude)
    {
        magnitude = vector3.magnitude;
        if (magnitude > 1)
            return vector3 / magnitude;
        else
            return vector3;
    }

    public static Vector3 relativeTo(this Vector3 vector3, Transform target, bool onlyXZ = true)
    {
        Quaternion rotation = Quaternion.LookRotation(onlyXZ ? target.forward.onlyXZ() : target.forward);
        return rotation * vector3;
    }
}
