/*
 * Precomputes 300 unit directions spread evenly over a sphere on a golden-angle spiral, ordered
 * from straight ahead along +z to almost straight behind.
 */
using UnityEngine;

public static class BoidHelper
{
    const int numViewDirections = 300;
    public static readonly Vector3[] directions;

    static BoidHelper()
    {
        directions = new Vector3[BoidHelper.numViewDirections];

        float goldenRatio = (1 + Mathf.Sqrt(5)) / 2;
        float angleIncrement = Mathf.PI * 2 * goldenRatio;

        for (int i = 0; i < numViewDirections; i++)
        {
            float t = (float)i / numViewDirections;
            // z = 1 − 2t steps evenly, which gives each point equal sphere area: i = 0 is (0,0,1),
            // i = 150 lies on the equator, and i = 299 has z ≈ −0.993.
            float inclination = Mathf.Acos(1 - 2 * t);
            float azimuth = angleIncrement * i;

            float x = Mathf.Sin(inclination) * Mathf.Cos(azimuth);
            float y = Mathf.Sin(inclination) * Mathf.Sin(azimuth);
            float z = Mathf.Cos(inclination);
            directions[i] = new Vector3(x, y, z);
        }
    }
}
