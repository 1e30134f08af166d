/*
 * Shows saved collectible counts in on-screen TextMeshPro fields. Start can fire the Animator's On
 * trigger, then finds LevelManager and fills the Alas text from the AlasGlobal key. It fills the
 * fragment and memory texts from PlayerPrefs keys chosen by the current level flag, and only then
 * finds the player. Later calls refresh a single text: SumarUI updates it from the player's
 * cantidadAlasRecolectadas or the memory keys, QuitarUI after a two-second red flash, and
 * ActualizarFragmentosUI from the fragment keys. Any text field left empty simply has its updates
 * skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CollectableManager : MonoBehaviour
{
    [SerializeField] bool mostrarAlInicio = false;
    [SerializeField] ThirdPersonChar player;
    public TextMeshProUGUI textoAlasPantalla;
    public TextMeshProUGUI textoFragmentosPantalla;
    [SerializeField] TextMeshProUGUI textoCartasPantalla;

    public bool alas;
    public bool fragmentos;
    public bool cartas;
    [SerializeField] Animator anim;

    LevelManager levelManager;
    void Start()
    {
        if(mostrarAlInicio)
        {
            anim.SetTrigger("On");
        }

        levelManager = FindObjectOfType<LevelManager>();

        if (textoAlasPantalla != null)
        {
            textoAlasPantalla.text = PlayerPrefs.GetInt("AlasGlobal").ToString();
        }
        ActualizarMemoriasUI();
        ActualizarFragmentosUI();
        // player is only assigned after the UI is filled, so SumarUI and QuitarUI depend on Start
        // having run.
        player = FindObjectOfType<ThirdPersonChar>();
    }

    public void SumarUI(bool alas)
    {
        if (alas)
        {
            if (textoAlasPantalla != null)
            {
                textoAlasPantalla.text = player.cantidadAlasRecolectadas.ToString();
            }           
        }
        else
        {
            ActualizarMemoriasUI();            
        }
    }

    /// <summary>
    /// As a coroutine, tints the Alas text red, waits two seconds, then restores white and reloads
    /// the player's count.
    /// </summary>
    public IEnumerator QuitarUI()
    {
        if (textoAlasPantalla != null)
        {
            textoAlasPantalla.GetComponent<Graphic>().color = Color.red;
            yield return new WaitForSeconds(2f);
            textoAlasPantalla.GetComponent<Graphic>().color = Color.white;
            textoAlasPantalla.text = player.cantidadAlasRecolectadas.ToString();
        }
    }

    public void ActualizarFragmentosUI()
    {
        if (textoFragmentosPantalla != null)
        {
            // The first level flag found set wins, in the order 0, 1, 2, 3, 5; if none of these is
            // set, the text keeps its current value.
            if (levelManager.Nivel0)
            {
                textoFragmentosPantalla.text = PlayerPrefs.GetInt("CantidadFragmentosNivel0").ToString();
            }
            else if (levelManager.Nivel1)
            {
                textoFragmentosPantalla.text = PlayerPrefs.GetInt("CantidadFragmentosNivel1").ToString();
            }
            else if (levelManager.Nivel2)
            {
                textoFragmentosPantalla.text = PlayerPrefs.GetInt("CantidadFragmentosNivel2").ToString();
            }
            else if (levelManager.Nivel3)
            {
                textoFragmentosPantalla.text = PlayerPrefs.GetInt("CantidadFragmentosNivel3").ToString();
            }
            else if (levelManager.Nivel5)
            {
                textoFragmentosPantalla.text = PlayerPrefs.GetInt("CantidadFragmentosNivel5").ToString();
            }           
        }
    }
    void ActualizarMemoriasUI()
    {
        if (textoCartasPantalla != null)
        {
            // Only levels 1, 3 and 5 have memory counts, and levels 3 and 5 read keys named
            // Desierto and Bosque instead of a level number.
            if (levelManager.Nivel1)
            {
                textoCartasPantalla.text = PlayerPrefs.GetInt("CantidadMemoriasRecolectadasNivel1").ToString();
            }
            else if (levelManager.Nivel3)
            {
                textoCartasPantalla.text = PlayerPrefs.GetInt("CantidadMemoriasRecolectadasDesierto").ToString();
            }
            else if (levelManager.Nivel5)
            {
                textoCartasPantalla.text = PlayerPrefs.GetInt("CantidadMemoriasRecolectadasBosque").ToString();
            }
        }
    }

}
