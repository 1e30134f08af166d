/*
 * Declares a MonoBehaviour type that defines no fields or methods.
 */
using Cinemachine;
using UnityEngine;

public class PlayerLimits : MonoBehaviour
{

}
