/*
 * Adds y to a vector's y component, leaving x and z.
 */
using UnityEngine;

public static class V3Map
{
    public static Vector3 AddY(Vector3 v, float y)
    {
        return v + Vector3.up * y;
    }
}
