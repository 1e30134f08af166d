/*
 * Slows the player inside a trigger zone. Entry applies the zone's walk and run speeds, empties
 * stamina, and blocks running, resting and jumping; exit restores them. Start saves the player's
 * original speeds and jump height, and speed_back puts them back after
 * TiempoParaRecuperarLaVelocidad seconds or on exit, whichever comes first.
 */
using UnityEngine;

public class disminuir_Velocidad : MonoBehaviour
{
    public ThirdPersonChar Player;

    public float VelocidadCaminando = 5f;

    public float VelocidadCorriendo = 5f;

    public float TiempoParaRecuperarLaVelocidad = 5f;

    /// <summary>
    /// velocidadCaminandoAux, velocidadCorriendoAux and jumpHeightAux hold the walk speed, run speed
    /// and jump height read in Start, so the restored values are those from scene start, not from
    /// entry.
    /// </summary>
    float velocidadCaminandoAux, velocidadCorriendoAux, jumpHeightAux;

    public bool quieroQueCamine;
    float cooldownDescansoAux, staminaAux;
    void Start()
    {
        Player = FindObjectOfType<ThirdPersonChar>();
        velocidadCaminandoAux = Player.velocidadCaminando;
        velocidadCorriendoAux = Player.velocidadCorriendo;
        jumpHeightAux = Player.jumpHeight;

    }

    private void OnTriggerStay(Collider other)
    {
        // While quieroQueCamine is set and the player is not in astral form, the slow speeds and
        // zero stamina are applied again on every physics step. The timed speed_back therefore
        // cannot undo them while the player stays inside.
        if (other.CompareTag("Player") && !Player.enAstral && quieroQueCamine)
        {
            
            Player.velocidadCaminando = VelocidadCaminando;
            Player.velocidadCorriendo = VelocidadCorriendo;            
            Player.staminaActual = 0;

            Player.puedeDescansar = false;
            Player.fJumpPressedRememberTime = 0;
            Player.anim.SetBool("sprinting", false);
            Player.anim.SetBool("mochiFast", false);
            Player.anim.SetBool("mochi", false);
            Player.dodgeOff();
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Player.pararCoroutinesYAnimaciones();
            Player.puedeCorrer = false;
            
            // Without quieroQueCamine the player cannot walk at all until speed_back runs.
            if (!quieroQueCamine)
            {
                Player.puedeCaminar = false;
            } 
            Player.velocidadCaminando = VelocidadCaminando;
            Player.velocidadCorriendo = VelocidadCorriendo;

            // Stamina is saved before it is zeroed so that exit can restore it.
            staminaAux = Player.staminaActual;
            Player.staminaActual = 0;

            Player.puedeDescansar = false;
            Player.anim.SetBool("mochi", false);
            Player.jumpHeight = 0;
            Invoke("speed_back", TiempoParaRecuperarLaVelocidad);
        }

    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Player.puedeCorrer = true;            
            Player.puedeDescansar = true;
            Player.staminaActual = staminaAux;
            CancelInvoke("speed_back");
            speed_back();

            
            if (quieroQueCamine)
            {
                Player.anim.SetBool("mochiFast", false);
                Player.fJumpPressedRememberTime = 1;
            }

        }


    }

    void speed_back()
    {
        Player.puedeCaminar = true;
        Player.velocidadCaminando = velocidadCaminandoAux;
        Player.velocidadCorriendo = velocidadCorriendoAux;
        Player.jumpHeight = jumpHeightAux;
    }
}
