/*
 * Holds a wind strength and direction as public values; this component applies no force by itself.
 */
using UnityEngine;

public class WindArea : MonoBehaviour
{
    public float strength;
    public Vector3 direction;
}
