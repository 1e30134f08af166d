/*
 * Declares a MonoBehaviour type that defines no fields or methods.
 */
using UnityEngine;

public class SaltoConAlas : MonoBehaviour
{
}
