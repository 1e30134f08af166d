/*
 * Shows a keyboard or gamepad prompt when the player meets the entry conditions, and hides it on
 * the configured action or on exit. Opening sets entro and schedules the "isOpen" animation after
 * tiempoParaQueAparezcaLaAnimacion. While entro is set, Update watches the action; pressing it
 * plays "activo" and destroys this object two seconds later. Exit clears the animator bools and
 * may destroy the object too. activarAlInicio and iniciarTutorial open the prompt without a
 * trigger.
 */
using System.Collections;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public Animator anim_teclado;
    public Animator anim_joy;
    public string boton;
    public string botonJoystick;
    public float tiempoParaQueAparezcaLaAnimacion;
    public bool debeDestruirse;
    [SerializeField]
    bool debeEstarSinMoswig;
    [SerializeField]
    bool debeEstarEnAstral;
    [SerializeField]
    bool aparecerSiempre;
    /// <summary>
    /// Gates Update's input check. Every opening path sets it except the aparecerSiempre branch of
    /// OnTriggerEnter, so a prompt opened there isn't closed by the button.
    /// </summary>
    bool entro;
    public bool activarAlInicio;
    ThirdPersonChar Player;

    private void Start()
    {
        Player = FindObjectOfType<ThirdPersonChar>();
    }

    private void Update()
    {
        if (entro)
        {
            // Both held and just-triggered presses count, so a press already in progress when the
            // prompt opens also closes it.
            if(InputManager.Instance.playerInput.actions[boton].IsPressed() ||
                InputManager.Instance.playerInput.actions[boton].triggered)
            {
                if(Player != null)
                {
                    // With a player found in Start, the prompt closes only while that player isn't
                    // walking; without one, the press alone closes it.
                    if(!Player.isWalking)
                    {
                        anim_teclado.SetBool("isOpen", false);
                        anim_teclado.SetBool("activo", true);
                        anim_joy.SetBool("isOpen", false);
                        anim_joy.SetBool("activo", true);
                        StartCoroutine(DestruirCoroutine());
                    }
               
                }
                else
                {
                    anim_teclado.SetBool("isOpen", false);
                    anim_teclado.SetBool("activo", true);
                    anim_joy.SetBool("isOpen", false);
                    anim_joy.SetBool("activo", true);
                    StartCoroutine(DestruirCoroutine());
                }
               
                
            }
        }
        // One-shot: cleared in the first Update, it opens the prompt as if the player had entered.
        if(activarAlInicio)
        {
            activarAlInicio = false;
            entro = true;
            AbrirTutorial();
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // This local hides the Player field, so the checks below read the entering object's
            // component.
            ThirdPersonChar Player = other.GetComponent<ThirdPersonChar>();
            if (aparecerSiempre)
            {
                AbrirTutorial();
            }
            else
            {
                if (!debeEstarEnAstral)
                {
                    // When not astral-only, debeEstarSinMoswig lets the prompt open only if
                    // Player.mochi.mochi is true; without that flag it always opens.
                    if (Player.mochi.mochi && debeEstarSinMoswig)
                    {
                        entro = true;
                      
                        AbrirTutorial();
                    }
                    else
                    {
                        if (!debeEstarSinMoswig)
                        {
                            entro = true;
                            AbrirTutorial();
                        }
                    }
                }
                else
                {
                    // Astral-only prompts open here only if the player is already astral on entry;
                    // OnTriggerStay catches a later switch.
                    ThirdPersonChar jugador = other.gameObject.GetComponent<ThirdPersonChar>();
                    if (jugador.enAstral)
                    {
                        entro = true;
                        AbrirTutorial();
                    }
                }
               
            }
            
         
            
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            ThirdPersonChar Player = other.GetComponent<ThirdPersonChar>();

            // Prompts with aparecerSiempre are opened only by OnTriggerEnter.
            if (aparecerSiempre)
            {
                return;
            }
            else
            {
                // The check on entro makes this fire once per stay.
                if (Player.enAstral && !entro)
                {
                    entro = true;
                    AbrirTutorial();
                }
            }
        
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (aparecerSiempre)
            {
                anim_teclado.SetBool("activo", false);
                anim_teclado.SetBool("isOpen", false);
                anim_joy.SetBool("isOpen", false);
                anim_joy.SetBool("activo", false);
            }
            else
            {
                // Clearing entro lets re-entry open the prompt again, unless debeDestruirse
                // removes the object.
                entro = false;
                anim_teclado.SetBool("activo", false);
                anim_teclado.SetBool("isOpen", false);
                anim_joy.SetBool("isOpen", false);
                anim_joy.SetBool("activo", false);

                if (debeDestruirse)
                {
                    StartCoroutine(DestruirCoroutine());
                }
            }
          
            
        }
    }

    /// <summary>
    /// Picks the animator by whether a joystick is connected at call time. Invoke runs the matching
    /// method by name after the delay.
    /// </summary>
    public void AbrirTutorial()
    {
        if(!InputManager.Instance.joystickConectado)
        {
            Invoke("animPlayTeclado", tiempoParaQueAparezcaLaAnimacion); 
        }
        else
        {
            Invoke("animPlayJoystick", tiempoParaQueAparezcaLaAnimacion);
        }
      
    }

    IEnumerator DestruirCoroutine()
    {
        // The collider goes off first, so no trigger callbacks reopen the prompt during the
        // two-second wait.
        if (GetComponent<Collider>() != null)
        {
            GetComponent<Collider>().enabled = false;
        }
        yield return new WaitForSeconds(2);
      
        Destroy(gameObject);
    }

    void animPlayTeclado()
    {
        anim_teclado.SetBool("isOpen", true);
    }

    void animPlayJoystick()
    {
        anim_joy.SetBool("isOpen", true);
    }

    /// <summary>
    /// Does the same as AbrirTutorial but also sets entro, so Update starts watching the button.
    /// </summary>
    public void iniciarTutorial()
    {
        entro = true;
        if (!InputManager.Instance.joystickConectado)
        {
            Invoke("animPlayTeclado", tiempoParaQueAparezcaLaAnimacion);
        }
        else
        {
            Invoke("animPlayJoystick", tiempoParaQueAparezcaLaAnimacion);
        }

    }
    /// <summary>
    /// Unlike OnTriggerExit, this leaves the joystick animator's "activo" bool unchanged.
    /// </summary>
    public void cerrarTutorial()
    {
        entro = false;
        anim_teclado.SetBool("activo", false);
        anim_teclado.SetBool("isOpen", false);
        anim_joy.SetBool("isOpen", false);

        if (debeDestruirse)
        {
            StartCoroutine(DestruirCoroutine());
        }
    }




}
