using UnityEngine;

/// <summary>
/// Vector helpers in the xy plane; angles in degrees, counter-clockwise from +x.
/// </summary>
public class TCVector
{
    public static float GetAngleTwoPoint(Vector3 pA, Vector3 pB)
    {
        return (float)(System.Math.Atan2(pB.y - pA.y, pB.x - pA.x) * 180.0 / System.Math.PI);
    }

    // the point pDistance from pA toward pB ------------
    public static Vector3 GetPointWhenAMoveToBByDistance(Vector3 pA, Vector3 pB, float pDistance)
    {
        float pLen = Vector3.Distance(pA, pB);
        if (pLen == 0)
        {
            return pA;
        }
        return pA + (pB - pA) * (pDistance / pLen);
    }

    // a velocity of size pSpeed along pA->pB -----------
    public static Vector3 GetSpeed(Vector3 pA, Vector3 pB, float pSpeed)
    {
        return GetPointWhenAMoveToBByDistance(pA, pB, pSpeed) - pA;
    }
}
