/*
 * Acts as a pickup that boosts the player and then recharges. Outside enAstral, touching it starts
 * a coroutine that sets the player's boost fields and plays effects and sound. After 0.2 seconds
 * the coroutine disables the SphereCollider, then re-enables it with a recharge effect once
 * tiempoCooldown seconds have passed. Every frame, the parent Animator's Off flag mirrors
 * enAstral.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;

public class Boost : MonoBehaviour
{
    ThirdPersonChar Player;

    [SerializeField] VisualEffect boostVFX;
    [SerializeField] VisualEffect boostCargadoVFX;
    AudioManager audioManager;
    [SerializeField] AudioSource audioBoostCargado;

    [SerializeField] float tiempoCooldown;

    Coroutine agarrarBoost;

   
    void Start()
    {
        Player = FindObjectOfType<ThirdPersonChar>();
        audioManager = FindObjectOfType<AudioManager>();
        
    }

   
    void Update()
    {
        if (Player.enAstral)
        {
            transform.parent.GetComponent<Animator>().SetBool("Off", true);
        }
        else
        {
            transform.parent.GetComponent<Animator>().SetBool("Off", false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player") && Player.enAstral == false)
        {
            // Both branches start the same coroutine; the only difference is that cayendoConMos is
            // cleared first.
            if(Player.cayendoConMos)
            {
                Player.cayendoConMos = false;

                agarrarBoost = StartCoroutine(AgarrarBoost());
            }
            else
            {
                agarrarBoost = StartCoroutine(AgarrarBoost());
            }
        }
    }
    
    IEnumerator AgarrarBoost()
    {
        Player.boosteado = true;
        Player.cantidadBoost = 1f;
        boostVFX.Play();
        audioManager.Play("boost");

        yield return new WaitForSeconds(0.2f);

        transform.parent.GetComponent<Animator>().SetBool("On", true);       
        // With the collider off, no new OnTriggerEnter can start a second coroutine until the
        // cooldown ends.
        GetComponent<SphereCollider>().enabled = false;
        
        yield return new WaitForSeconds(tiempoCooldown);

        boostCargadoVFX.Play();
        audioBoostCargado.Play();
        transform.parent.GetComponent<Animator>().SetBool("On", false);
        GetComponent<SphereCollider>().enabled = true;

        yield return null;
    }
}
