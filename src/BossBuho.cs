/*
 * Shortens the player's radars while the player stands inside this trigger zone exposed, meaning
 * not escondido and in enAstral, checking on entry and again on every physics step the player
 * stays. The player reference is looked up once in Start, so a ThirdPersonChar must exist in the
 * scene before any trigger fires.
 */
using UnityEngine;

public class BossBuho : MonoBehaviour
{
    ThirdPersonChar player;
    private bool vioAlJugador = false;

    void Start()
    {
        player = GameObject.FindObjectOfType<ThirdPersonChar>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Hacer que el radar se cierre cuando el jugador sale del prisma
            if (!player.escondido && player.enAstral)
            {
                cerrarRadares();
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Hacer que el radar se cierre cuando el jugador sale del prisma
            if (!player.escondido && player.enAstral)
            {
                cerrarRadares();
            }
        }
    }

    /// <summary>
    /// Each radar is null-checked on its own, and zeroing tiempoParaCerrarRadar starts its close at
    /// once: red at a fixed speed of 10, blue at its own exit speed.
    /// </summary>
    void cerrarRadares()
    {
        if (player.recarga != null)
        {
            player.recarga.SalirPrisma();
        }

        if (player.rad_rojo != null)
        {
            player.rad_rojo.velocidadCierre = 10; // Apura el cierre del radar rojo
            player.rad_rojo.tiempoParaCerrarRadar = 0;
        }
        if (player.rad_azul != null)
        {
            player.rad_azul.velocidadCierre = player.rad_azul.velocidadCierreExit;
            player.rad_azul.tiempoParaCerrarRadar = 0;
        }
    }
}
