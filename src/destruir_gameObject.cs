/*
 * Destroys its own object tiempoParaAutoDestruir seconds after Start, 5 by default.
 */
using UnityEngine;

public class destruir_gameObject : MonoBehaviour
{
    [SerializeField] private float tiempoParaAutoDestruir=5F;

    private void Start()
    {
        Invoke("Destruir",tiempoParaAutoDestruir);
    }

    private void Destruir()
    {
        Destroy(gameObject);
    }
}
