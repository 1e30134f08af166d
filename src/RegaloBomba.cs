/*
 * A gift bomb whose mesh starts hidden and is shown at start when descubierto is set, or when a
 * radar sphere touches it during astral. In astral, touching the player runs CerrarRadares:
 * controls are disabled, and after 2 seconds the player's red radar is set to close at once and
 * the bomb bursts visually. Two seconds later the mesh reappears. Outside astral, a discovered
 * bomb explodes and destroys itself after 0.3 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.VFX;

public class RegaloBomba : MonoBehaviour
{
    [SerializeField] ThirdPersonChar Player;
    [SerializeField] VisualEffect explosionVFX;
    AudioSource audioSource;
    MeshRenderer mesh;
    [SerializeField] bool descubierto;
    Animator anim;
    /// <summary>
    /// Blocks a second CerrarRadares while one is running; it is cleared after both 2-second waits.
    /// </summary>
    bool empezoCoroutine;
    void Start()
    {
        Player = FindObjectOfType<ThirdPersonChar>();
        audioSource = GetComponent<AudioSource>();
        // Replaces any inspector value with this object's own VisualEffect, which may be absent,
        // hence the null checks.
        explosionVFX = GetComponent<VisualEffect>();
        mesh = GetComponent<MeshRenderer>();
        anim = GetComponent<Animator>();

        mesh.enabled = false;

        if (descubierto)
        {
            StartCoroutine(Aparecer());
        }
    }

    /// <summary>
    /// Outside astral only a discovered bomb explodes on the player; a hidden one is ignored.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (Player.enAstral)
            {
                if (!empezoCoroutine)
                {
                    StartCoroutine(CerrarRadares());
                }
            }
            else
            {
                if (descubierto)
                {
                    StartCoroutine(Destruir());
                }
            }
        }

        if (other.gameObject.CompareTag("Esfera"))
        {
            if (Player.enAstral)
            {
                descubierto = true;
                StartCoroutine(Aparecer());
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Esfera"))
        {
            if (Player.enAstral)
            {
                // Leaving the sphere only resets the animator flag; the mesh stays shown.
                anim.SetBool("On", false);
            }
        }
    }

    IEnumerator CerrarRadares()
    {
        empezoCoroutine = true;
        anim.SetBool("On", true);
        EsferaRadar rad = Player.rad_rojo;
        Player.GetComponent<ControlDisable>().DesactivarControlSinSalirDelAstral();
        yield return new WaitForSeconds(2);
        // Read again after the wait, since the player's red radar may have changed or gone in the
        // meantime.
        rad = Player.rad_rojo;

        if (Player.rad_rojo != null)
        {
            rad.velocidadCierre = 10;
            rad.tiempoParaCerrarRadar = 0;
            Desaparecer();
        }
        else
        {
            Desaparecer();
        }

        anim.SetBool("On", false);
        yield return new WaitForSeconds(2);
        // Shows the mesh again whether or not it had been discovered.
        StartCoroutine(Aparecer());
        empezoCoroutine = false;

    }

    IEnumerator Destruir()
    {
        mesh.enabled = false;

        if (explosionVFX != null)
        {
            explosionVFX.Play();
        }

        audioSource.Play();

        // The short delay lets the effect and sound start before the object is removed.
        yield return new WaitForSeconds(0.3f);
        Destroy(gameObject);
    }

    void Desaparecer()
    {
        if (explosionVFX != null)
        {
            explosionVFX.Play();
        }

        mesh.enabled = false;
        audioSource.Play();
    }

    IEnumerator Aparecer()
    {
        mesh.enabled = true;

        yield return null;
    }
}
