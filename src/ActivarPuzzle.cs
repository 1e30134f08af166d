/*
 * Acts as a trigger spot that reports to the ThirdPersonChar, found in Start, whenever the player
 * stands on it, and animates itself. While activar is set, entering, staying and leaving write
 * this component and its position into the player's fields. The player's mochi.mochi flag decides
 * dejoAMoswigEnEsteSpot and, on exit, the moswigSpotActive animation. A collider tagged Esfera
 * whose Radar has azul set turns moswigSpotApagado on when it enters and off when it leaves. Start
 * must run before any trigger fires, because Player and anim are both looked up there.
 */
using UnityEngine;
using Cinemachine;

public class ActivarPuzzle : MonoBehaviour
{
    public ThirdPersonChar Player = null;
    [SerializeField] public bool activar;
    public bool dejoAMoswigEnEsteSpot;
    [SerializeField] bool humEspecial;
    [SerializeField] bool sinHumEspecial;
    Animator anim;

   void Start()
    {
        Player = FindObjectOfType<ThirdPersonChar>();
        anim = GetComponent<Animator>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && activar)
        {
            // The spot's position is handed to the player only while enAstral is set and
            // dejoAMoswigEnEsteSpot is false, so a spot already marked as holding the mochi is not
            // recorded again.
            if (Player.enAstral && dejoAMoswigEnEsteSpot == false)
            {
                Player.activoSpotTransform = transform.position;
                Player.activoSpot = true;

            }


            Player.actualMoswigSpot = this;
            Player.activarMoswigSpot = true;

            Player.ultimoMoswigSpot = transform.position;

            // humEspecial clears itself, so enHumEspecial is raised on the first qualifying entry
            // only, while sinHumEspecial stays set and its effect is undone on exit.
            if (humEspecial)
            {
                Player.enHumEspecial = true;
                humEspecial = false;
            }
            if (sinHumEspecial)
            {
                Player.noHumEspecial = true;
            }
        }
        if (other.gameObject.CompareTag("Esfera"))
        {
             if (other.GetComponent<Radar>() != null && other.GetComponent<Radar>().azul)
             {
                 anim.SetBool("moswigSpotApagado", true);
             }
        }
    }
    public void OnTriggerStay(Collider other)
    {
        if(other.gameObject.CompareTag("Player") && activar)
        {
            Player.actualMoswigSpot = this;
            Player.activarMoswigSpot = true;

            if(Player.mochi.mochi)
            {
                dejoAMoswigEnEsteSpot = true;
            }
            else
            {
                dejoAMoswigEnEsteSpot = false;
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if(other.gameObject.CompareTag("Player") && activar)
        {
          
            Player.activarMoswigSpot = false;

            if (Player.mochi.mochi)
            {
                anim.SetBool("moswigSpotActive", true);
                dejoAMoswigEnEsteSpot = true;
            }
            else
            {
                anim.SetBool("moswigSpotActive", false);
                dejoAMoswigEnEsteSpot = false;
            }


            if (sinHumEspecial)
            {
                Player.noHumEspecial = false;
            }
            if (!Player.enAstral)
            {
                Player.activoSpot = false;
            }        
        }


        if (other.gameObject.CompareTag("Esfera"))
        {
            if (other.GetComponent<Radar>() != null && other.GetComponent<Radar>().azul)
            {
                anim.SetBool("moswigSpotApagado", false);
            }
        }
    }
}
