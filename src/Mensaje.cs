/*
 * One on-screen message of an ActivarMensajes sequence, shown for duracion seconds.
 */
using UnityEngine;

public class Mensaje : MonoBehaviour
{
    public float duracion = 2f;
}
