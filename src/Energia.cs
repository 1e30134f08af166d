/*
 * Makes a pickup for the player in the astral state. On contact it sets the red radar's scan
 * distance to its maximum, fires "moswigTP" on the animator reached through Player.mochi, plays
 * the boost effect, hides itself and, after 0.5 s, moves its grandparent back to where it stood at
 * Start. After 0.3 s more it shows itself again through the same routine that OnEnable uses.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.VFX;

public class Energia : MonoBehaviour
{
    ThirdPersonChar Player;
    AudioManager audioManager;
    [SerializeField]
    VisualEffect boostVFX;
    [SerializeField]
    VisualEffect rayosVFX;
    [SerializeField]
    bool terminoCoroutine;

    Vector3 posicionInicial;

    void Start()
    {
        Player=FindObjectOfType<ThirdPersonChar>();
        audioManager = FindObjectOfType<AudioManager>();

        // The grandparent is the object that ConsumirEnergia moves, so its position at Start
        // becomes the fixed reset point.
        posicionInicial = transform.parent.parent.position;
    }

  
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player") && Player.enAstral)
        {
            StartCoroutine(ConsumirEnergia());
           
        }
    }
    IEnumerator ConsumirEnergia()
    {
        Player.rad_rojo.ScanDistance = Player.rad_rojo.maxScanDistance;
        Player.mochi.anim.SetTrigger("moswigTP");
        boostVFX.Play();
        rayosVFX.Stop();
        transform.parent.gameObject.GetComponent<MeshRenderer>().enabled = false;
        // Turning the collider off stops new trigger entries from starting a second coroutine
        // while this one waits.
        GetComponent<SphereCollider>().enabled = false;
        audioManager.Play("boost");
       yield return new WaitForSeconds(0.5f);
       transform.parent.transform.parent.position = posicionInicial;
        yield return new WaitForSeconds(0.3f);
        ActivarPropiedadesEnergia();
        
        }

    void ActivarPropiedadesEnergia()
    {
        transform.parent.gameObject.GetComponent<MeshRenderer>().enabled = true;
        GetComponent<SphereCollider>().enabled = true;
        rayosVFX.Play();
    }

    private void OnEnable()
    {
        ActivarPropiedadesEnergia();
    }
}
