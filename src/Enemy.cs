/*
 * Marks an object tagged Enemy. Radar and EsferaRadar set enAstral while their sphere passes over
 * it, and enRojo when that sphere is the red one.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public bool enAstral;
    public bool enRojo;
}
