/*
 * Runs a one-time interaction while the player is inside its trigger, either on entering or, when
 * interactuarCuandoEntra is off, on the action input while staying. The activo flag lets
 * ActivarInteractuable start only once. That coroutine plays an animation and a sound, swaps two
 * object sets around a 0.3 s pause, and hands the player a new ultimoTorii, destroying itself
 * first if DebeDestruirse is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using UnityEngine.VFX;

public class Interactuable : MonoBehaviour
{
    [SerializeField]
    private bool interactuarCuandoEntra;
    [SerializeField]
    private bool animarCuandoEntra;
    [SerializeField]
    private Animator animacion;
    [SerializeField]
    private string nombreAnimacion;
    [SerializeField]
    private GameObject[] activarObjetos;
    [SerializeField]
    private GameObject[] desactivarObjetos;

    [SerializeField]
    private AudioSource efectoDeSonido;
    [SerializeField]
    private bool DebeDestruirse;
    [SerializeField]
    private int tiempoParaDestruirse;

    [SerializeField]
    private Transform ultimoTorii;
    [SerializeField]
    private ThirdPersonChar player;

    

    bool activo;

    private void Awake()
    {
        // Replaces any inspector value with the scene's ThirdPersonChar.
        player = FindObjectOfType<ThirdPersonChar>();
    }
    

    private void OnTriggerStay(Collider other)
    {
        // Checked on every physics step the player stays inside, so the input is seen at any point
        // during the stay.
        if (other.gameObject.CompareTag("Player") && !interactuarCuandoEntra && InputManager.Instance.PlayerAccion())
        {
            if (!activo)
            {
                StartCoroutine(ActivarInteractuable());
                activo = true;
            }
        }

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (interactuarCuandoEntra && !activo)
            {
                StartCoroutine(ActivarInteractuable());
                activo = true;
            }
            // Runs on every entry, independent of activo, so the animation bool is set again on
            // later visits.
            if (animarCuandoEntra)
            {
                if (animacion != null)
                {
                    animacion.SetBool(nombreAnimacion, true);
                }

            }

        }
        

    }



    public IEnumerator ActivarInteractuable()
    {
        if (animacion != null)
        {
            animacion.SetBool(nombreAnimacion, true);
        }
        if(efectoDeSonido != null)
        {
            efectoDeSonido.Play();
        }
        if (desactivarObjetos != null)
        {
            foreach (GameObject gameobject in desactivarObjetos)
            {
                gameobject.SetActive(false);
            }
        }
        yield return new WaitForSeconds(0.3f);

        if (activarObjetos != null)
        {
            foreach (GameObject gameobject in activarObjetos)
            {
                gameobject.SetActive(true);
            }
        }
        // With DebeDestruirse, the torii is handed over after tiempoParaDestruirse seconds and the
        // object is removed; otherwise, the handover comes after a fixed 3 seconds.
        if (DebeDestruirse)
        {
            yield return new WaitForSeconds(tiempoParaDestruirse);
            if (ultimoTorii != null)
            {
                player.ultimoTorii = ultimoTorii; // Destroy corta esta corrutina antes de la espera de abajo
            }
            Destroy(gameObject);
        }


        yield return new WaitForSeconds(3);

        if (ultimoTorii != null)
        {
            player.ultimoTorii = ultimoTorii;
        }
        
    }


}
