/*
 * Switches the player's control on and off around cutscenes by changing flags on ThirdPersonChar,
 * the Cinemachine free-look axis speeds, the on-screen UI, the mochi Animator and the two radars.
 * Awake stores the camera's starting X and Y max speeds, so ActivarControl can restore what
 * DesactivarControl sets to zero. Both disable methods stop a radar from closing by setting its
 * velocidadCierre to 0. ActivarControl or ReactivarRadar later put back the stored closing speeds.
 * Both disable methods also reset sonoRadar, so ReactivarRadar plays its sound at most once after
 * each disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControlDisable : MonoBehaviour
{
    //En este script se decide si el jugador puede o no utilizar ciertas acciones y si tiene acceso a ciertas interfaces y estados
    public CharacterController control;
    public ThirdPersonChar Player;
    public Pausa pausa;
    AudioManager audioManager;
    /// <summary>
    /// Set true after ReactivarRadar plays a radar sound, and cleared by both disable methods, so
    /// the sound plays once per disable.
    /// </summary>
    bool sonoRadar;


    /*Referencias a las velocidades initiales de los ejes X e Y*/
    private float YAxisSpeed;
    private float XAxisSpeed;
    /// <summary>
    /// Awake runs before Start, so it reads the Player reference assigned in the Inspector; if that
    /// reference is empty, this line throws.
    /// </summary>
    private void Awake()
    {
        YAxisSpeed = Player.ThirdPersonCam.m_YAxis.m_MaxSpeed;
        XAxisSpeed = Player.ThirdPersonCam.m_XAxis.m_MaxSpeed;
    }
    private void Start()
    {
        control = GetComponent<CharacterController>();
        Player = GetComponent<ThirdPersonChar>();
        audioManager = FindObjectOfType<AudioManager>();
    }
    public void ActivarControl()
    {
        /*Activa el control del jugador*/
        
        //Reincia las velocidades de movimiento de la cámara
        Player.ThirdPersonCam.m_YAxis.m_MaxSpeed = YAxisSpeed;
        Player.ThirdPersonCam.m_XAxis.m_MaxSpeed = XAxisSpeed;

        Player.puedeAstral = true;
        Player.stamina = 10;

        Player.PrenderAlas();
        Player.apagaron = false;

        //No me sigue viendo el buho una vez que termino su seguimiento
        Player.puedeCaminar = true;
        Player.isWalking = true;
        pausa.enPausa = false;

        Player.ChequearUIPantalla();
        Player.mochi.GetComponent<Animator>().enabled = true;

        //El radar comienza a cerrarse con normalidad
        if (Player.rad_azul != null)
        {
            Player.rad_azul.velocidadCierre = Player.rad_azul.velocidadCierreExit;
        }

        // When a red radar exists, puedeReal becomes false, and the radar resumes closing only if
        // the player is not hidden; with no red radar, puedeReal is true.
        if (Player.rad_rojo != null)
        {
            Player.puedeReal = false;
            if (!Player.escondido)
            {
                Player.rad_rojo.velocidadCierre = Player.rad_rojo.velocidadCierreAux;
            }
        }
        else
        {
            Player.puedeReal = true;
        }
    }
    IEnumerator ReactivarRadar()
    {
        //El tiempo de cierre del detector vuelve al valor anterior segundos más tarde, igualando los delays entre distintos tamaños de detector, y le da un sonido un poco más extenso
        if(Player.rad_rojo.maxScanDistance == 10 && !sonoRadar)
        {
            audioManager.Play("radar");
            sonoRadar = true;
        }
        else if (Player.rad_rojo.maxScanDistance == 20 && !sonoRadar)
        {
            audioManager.Play("radar2");
            sonoRadar = true;
        }
        else if (Player.rad_rojo.maxScanDistance == 30 && !sonoRadar)
        {
            audioManager.Play("radar3");
            sonoRadar = true;
        }
        yield return new WaitForSeconds(2);
        Player.rad_rojo.velocidadCierre = Player.rad_rojo.velocidadCierreAux;
    }
    public void DesactivarControl()
    {
        /*Desactiva el control del jugador*/

        if (!Player.descansando)    //Nunca detener la cámara al estar descansando, para evitar glitch con el control de la cámara
        {
            //Deshabilitar la cámara, para cuando concluya cutscenes al apretar los botones no mueva la cámara
            Player.ThirdPersonCam.m_YAxis.m_MaxSpeed = 0;
            Player.ThirdPersonCam.m_XAxis.m_MaxSpeed = 0;
        }

        //El detector y el radar se cierran al desactivar el control
        bool particulas = false;
        // puedeReal becomes true whenever a red radar exists or the player is boosted or dashing;
        // particulas is always false when it is passed to salirModoAstral.
        if (Player.rad_rojo != null || Player.boosteado || Player.dashing)
        {
            Player.puedeReal = true;
            particulas = false;
            //Cerrar el detector/radar
            if (Player.enAstral)
            {
                if (Player.rad_rojo != null)
                    StartCoroutine(Player.rad_rojo.salirModoAstral(particulas));
                if(Player.rad_azul != null)
                {
                    // In astral mode the blue radar's scan shrinks at once to its minimum
                    // distance.
                    Player.rad_azul.ScanDistance = Player.rad_azul.minScanDistance;
                }    
            }
            if (Player.boosteado)
            {
                Player.boosteado = false;
            }
        }
        sonoRadar = false;
        if(Player.rad_azul != null)
        {
            Player.rad_azul.velocidadCierre = 0;
        }

        //Desactiva una serie de estados y disposiciones
        Player.puedeAstral = false;
        Player.UIPantalla.SetActive(false);
        Player.mochi.GetComponent<Animator>().enabled = false;
        Player.pararCoroutinesYAnimaciones();
        Player.puedeCaminar = false;
        Player.isWalking = false;
        pausa.enPausa = false;
    }

    public void DesactivarControlSinSalirDelAstral()
    {
        /*Desactivar control sin salir del modo astral, se utiliza en los momentos no astrales del nivel 1*/

        //El detector se cierran al desactivar el control
        sonoRadar = false;
        // Unlike DesactivarControl, this leaves the camera speeds, puedeAstral and the blue radar
        // untouched and only stops the red radar from closing.
        if (Player.rad_rojo != null)
        {
            Player.rad_rojo.velocidadCierre = 0;
        }

        Player.mochi.GetComponent<Animator>().enabled = false;
        Player.pararCoroutinesYAnimaciones();

        //Desactiva una serie de estados y disposiciones
        Player.UIPantalla.SetActive(false);
        Player.puedeCaminar = false;
        Player.isWalking = false;
        pausa.enPausa = false;
    }
    public void DesactivarAnimaciones()
    {  
        //Desactivar los bools de las animaciones del mochi

        Player.anim.SetBool("mochi", false);
        Player.anim.SetBool("mochiFast", false);
    }
    /// <summary>
    /// Returns puedeCaminar, which ActivarControl sets true and both disable methods set false.
    /// </summary>
    public bool estadoControl()
    {
        //Saber si el control está habilitado o no
        if (Player.puedeCaminar)
        {
            return true;
        }
        return false;
    }
}
