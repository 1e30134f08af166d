/*
 * Runs one conversation on a DialogueManager (dm) that other triggers also use. Awake finds the
 * manager by tag from the dialogo flags and caches its default text, box and background.
 * EmpezarDialogo copies this trigger's overrides onto dm, then either starts talking or shows the
 * prompt icon. While entro or activarCuandoInicia holds, Update reads input each frame, advances
 * sentences with DisplayNextSentence and, when talking ends, loads a scene or starts a timeline. A
 * conversation can start on trigger entry, on exit, after tiempoInicio at scene start, from the
 * action input, or from the self-playing reproducirAuto coroutine, and the cambio latch limits
 * each trigger to one scene load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/**
 * Este script es el gatillo de conversaciones que deben pasar apenas entra el jugador,
 * o cuando interactúa con un NPC y presiona Enter. Desde aquí se maneja todo lo relacionado
 * a las conversaciones, empezar con ellas iniciadas automáticamente, cambiar de escena, etc.
 * */

public class DialogueTrigger : MonoBehaviour {

	public string dialogoID;
	/// <summary>
	/// Passed to dm.StartDialogue by TriggerDialogue and reproducirAuto.
	/// </summary>
	public Dialogue dialogue;
	/// <summary>
	/// Replaced in Awake when a dialogo flag selects a manager by tag, then rewritten by
	/// EmpezarDialogo, so its UI fields reflect whichever trigger last claimed it.
	/// </summary>
	public DialogueManager dm;
    [Space(5)]
    [Header("Activar al inicio de la escena")]
    public bool activarCuandoInicia;
    /// <summary>
    /// Seconds ActivarCuandoInicia waits after Start; for example, 2 starts the first sentence two
    /// seconds into the scene.
    /// </summary>
    [SerializeField] float tiempoInicio;
    
    [Space(5)]
    [Header("Reproducir automáticamente")]
    public bool reproducirAutomaticamente;
    [SerializeField] float [] tiempoDeOracion;
    /// <summary>
    /// Animator on this same object; its "signal" bool shows the prompt meaning the action input
    /// can start the talk.
    /// </summary>
    private Animator icono_dialogo;
    /// <summary>
    /// Starts the talk on entry instead of only showing the prompt, and lets OnTriggerExit destroy
    /// the trigger once it has been used.
    /// </summary>
    public bool activarCuandoEntra;
    
    [SerializeField] bool animarCuandoEntra; //si activa una animación mientras todavía se está dentro del trigger
    [SerializeField] Animator animacionCuandoEntra;
    /// <summary>
    /// Disables the player's controls when EmpezarDialogo runs.
    /// </summary>
    public bool playerQuieto;
    [Space(5)]
    [Header("Cambiar de escena")]
    public bool cambiarDeEscena;
    /// <summary>
    /// With cambiarDeEscena on, picks LoadLevelNameNoAsync(nombreEscena) over LoadNextLevel.
    /// </summary>
    [SerializeField] bool cambioConNombre;
    [SerializeField] string nombreEscena;
    /// <summary>
    /// Loads nombreEscenaKhilar through LoadLevelName once the player is no longer talking.
    /// </summary>
    [SerializeField] bool cambiarDeEscenaKhilar;
    [SerializeField] string nombreEscenaKhilar;
    [Space(5)]
    [Header("Activar Timelines")]
    [SerializeField] bool activarTimeline;
    [SerializeField] activar_Timeline timelineDialogo;

    [Space(5)]
    [Header("Otros")]
    bool entro = false; //el jugador entra en el trigger de la conversación
    public ThirdPersonChar Player;
    /// <summary>
    /// Defers the start to OnTriggerExit and keeps the action input in Update from starting this
    /// conversation.
    /// </summary>
    public bool activarCuandoSaleDelTrigger;
    /// <summary>
    /// Set when the talk starts on entry, so the action input in Update cannot start it a second
    /// time.
    /// </summary>
    bool yaHablo;
    [SerializeField] bool playAudio;
    public bool dialogoMemoria;
    public bool dialogoNormal;
    [SerializeField] bool dialogoSinVideo;
    [SerializeField] bool sinAvatar;
    private ControlDisable controlDisable;
    /// <summary>
    /// When set, entering starts the dialogue whatever the player's FirstPerson or enAstral state.
    /// </summary>
    [SerializeField] bool puedeEnAstral;
    public bool seUsoLaConversacion; //si ya se usó esta conversación
    /// <summary>
    /// Copied to dm.timeline on every frame the player is inside.
    /// </summary>
    [SerializeField] bool timeline;
    /// <summary>
    /// When false, Update and OnTriggerEnter do nothing.
    /// </summary>
    [SerializeField] public bool puedeUsarEstaConversacion = true;
    
    [Space(5)]
    [Header("Cambiar Estilo de Texto, Fondos")]
    [SerializeField]public TMPro.TextMeshProUGUI texto;
    /// <summary>
    /// Manager defaults captured in Awake, restored by EmpezarDialogo when this trigger has no
    /// override.
    /// </summary>
    GameObject fondoAux;
    [SerializeField] GameObject fondo;
    Animator CajaDialogoAux;
    [SerializeField] Animator CajaDialogo;
    [SerializeField] GameObject avatar;
    
    [Space(5)]
    [Header("Ojos Rojos Moswig")]
    [ SerializeField]bool ojosRojosMoswig ;
    [SerializeField] Animator moswigAnim;
    [SerializeField] bool FirstPerson;
    private LevelManager levelManager;

    /// <summary>
    /// Set to true before the first scene load, so every later load check sees it and is skipped.
    /// </summary>
    bool cambio;
    public Quest quest;

    public void Awake() 
	{
        // Keeps trigger events away until Start re-enables the collider, by which time Awake has
        // set dm and the defaults.
        if(gameObject.GetComponent<BoxCollider>() != null)
            gameObject.GetComponent<BoxCollider>().enabled = false;

        icono_dialogo = GetComponent<Animator>();

        Player = FindObjectOfType<ThirdPersonChar>();
		if(dialogoMemoria|| dialogoSinVideo)
		{
            // Memory and no-video dialogues share the manager tagged DialogoMemoria; dialogoNormal
            // is checked afterwards and wins if both flags are set.
            dm = GameObject.FindGameObjectWithTag("DialogoMemoria").GetComponent<DialogueManager>();
		}
        if(dialogoNormal) dm = GameObject.FindGameObjectWithTag("DialogoNormal").GetComponent<DialogueManager>();

        // Only a missing text override is filled from the manager; the box and background defaults
        // go to separate fields so overrides never replace them.
        if (texto == null)
            texto = dm.dialogueText;
        CajaDialogoAux = dm.CajaDialogo;
        fondoAux = dm.Fondo;
        levelManager = FindObjectOfType<LevelManager>();
    }
    // ##### USUARIO NO INTERACTÚA - CONVERSACIÓN AUTOMÁTICA - REPRODUCIR AUTOMÁTICAMENTE #####
    private void Start()
    {
        if (gameObject.GetComponent<BoxCollider>() != null)
            gameObject.GetComponent<BoxCollider>().enabled = true;
        // Skipped if the manager is already talking when the scene starts.
        if (activarCuandoInicia && !dm.talking) // ##### COROUTINE #####
        {
            StartCoroutine(ActivarCuandoInicia());
        }
    }
    /// <summary>
    /// Waits tiempoInicio, then either self-plays or starts normally; in the normal case, Update's
    /// activarCuandoInicia branch advances the sentences on input.
    /// </summary>
    IEnumerator ActivarCuandoInicia()
    {
        yield return new WaitForSeconds(tiempoInicio);
        if (reproducirAutomaticamente)
        {
            StartCoroutine(reproducirAuto());
        }
        else
        {
            TriggerDialogue();
        }
    }   
    // ##### \USUARIO NO INTERACTÚA - CONVERSACIÓN AUTOMÁTICA ####

    void Update ()
    {
        if (puedeUsarEstaConversacion)
        {
            if (entro) //si el player está dentro del trigger
            {
                if (timeline)
                {
                    dm.timeline = true;
                }
                else dm.timeline = false;
                // Clears the speaker portrait on every frame inside, even after EmpezarDialogo has
                // set one.
                if (sinAvatar) dm.AvatarDelQueHabla = null;

                 // Manual start: requires the action input, no backpack dialogue, no talk running,
                 // no earlier entry start, and a trigger that is not start-, exit- or
                 // auto-activated.
                 if (!dm.mochila && InputManager.Instance.PlayerAccion() && !dm.talking && !activarCuandoSaleDelTrigger 
                    && !activarCuandoInicia  //si no inicia automáticamente el diálogo
                    && !yaHablo  //no está hablando todavía
                    && !reproducirAutomaticamente && !Player.isTalking
                    ) //interactúa para empezar diálogo
                {
                    seUsoLaConversacion = true;
                    TriggerDialogue();
                    icono_dialogo.SetBool("signal", false);
                    Player.anim.SetBool("mochi", true);
                    // Caps the player's speedPercent at 0.1 for the animator; for example, 0.8
                    // becomes 0.1 and 0.05 stays 0.05.
                    Player.anim.SetFloat("speedPercent", Mathf.Clamp(Player.speedPercent, 0, 0.1f));
                    Player.pararCoroutinesYAnimaciones();
                }

                // While dm.siguienteOracion is false, sentences are advanced here; otherwise
                // ActivarTimeline is tried, and it only fires once dm.talking is false.
                if (!dm.siguienteOracion) //termina de hablar, todavía está hablando
                {
                    if (dm.dmEnUso)
                    {
                        if (!reproducirAutomaticamente)
                        {
                            print("entra en 01");
                            // Shows the continue arrow. The action input hides it, advances, and
                            // CambioEscena loads the next level only if the talk has ended.
                            dm.CajaDialogo.SetBool("flecha", true);
                            
                            if (InputManager.Instance.PlayerAccion())
                            {
                                print("entra en 02");
                                dm.CajaDialogo.SetBool("flecha", false);
                                dm.DisplayNextSentence();
                                CambioEscena();
                                
                            }
                        }
                        else //reproducir automáticamente, continua hablando
                        {
                            // Auto mode calls DisplayNextSentence on each frame this branch is
                            // reached, with no input needed.
                            dm.DisplayNextSentence();
                            
                            if (dm.terminoConversacion) // termina la última oración
                            {
                                // The unnamed path returns at once, so the scene checks further
                                // down do not run in the same frame.
                                if (cambiarDeEscena && !cambio)
                                {
                                    cambio = !cambio;
                                    if (!cambioConNombre)
                                    {
                                        StartCoroutine(cambiarEscenaDesdeDialogo());
                                        return;
                                    }
                                    else FindObjectOfType<cambioDeEscena>().LoadLevelNameNoAsync(nombreEscena, true);
                                }
                            }
                        }
                        
                    }
                }
                else
                {
                   ActivarTimeline();
                }
                // Once the player stops talking, pending scene changes run without further input.
                // The Khilar load sets cambio first, so the generic change below is skipped.
                if (Player != null)
                {
                    if (!Player.isTalking)
                    {
                        if (cambiarDeEscenaKhilar && !cambio) //SOLO PARA TRANSITIONS DE KHILAR A ASTREA
                        {
                            cambio = !cambio;
                            FindObjectOfType<cambioDeEscena>().LoadLevelName(nombreEscenaKhilar, true);
                        }
                        if (cambiarDeEscena && !cambio)
                        {
                            cambio = !cambio;
                            if (!cambioConNombre)
                            {
                                StartCoroutine(cambiarEscenaDesdeDialogo());
                                // Clearing entro stops this whole block on later frames while the
                                // load proceeds.
                                entro = false;
                                return;
                            }
                            else
                            {
                                FindObjectOfType<cambioDeEscena>().LoadLevelNameNoAsync(nombreEscena, true);
                                entro = false;
                            }
                        }
                    }
                }
                
            }

            // Start-of-scene conversations advance here without checking entro, so the player does
            // not need to be inside the trigger.
            if (activarCuandoInicia && !dm.siguienteOracion 
                && dm.dmEnUso //si está reproduciendo
                )
            {
                print("ENTRA ACÁ");
                if (!reproducirAutomaticamente)
                {
                    if (dm.CajaDialogo != null) dm.CajaDialogo.SetBool("flecha", true);
                    if (InputManager.Instance.PlayerAccion())
                    {
                        print("ENTRA HASTA ACÁ");
                        if (dm.CajaDialogo != null) dm.CajaDialogo.SetBool("flecha", false);
                        dm.DisplayNextSentence();
                        
                        // dmEnUso turning false after an advance marks the end: either one scene
                        // load starts, or the start mode is switched off and the dialogue is
                        // closed.
                        if (!dm.dmEnUso) //se acabó la conversación
                        {
                            print("ENTRA ACÁ");
                            if (cambiarDeEscena)
                            {
                                print("ENTRA ACÁ");
                                if (!cambio)
                                {
                                    cambio = !cambio;
                                    if (!cambioConNombre)
                                    {
                                        StartCoroutine(cambiarEscenaDesdeDialogo());
                                    }
                                    else 
                                    {
                                        FindObjectOfType<cambioDeEscena>().LoadLevelNameNoAsync(nombreEscena, true);
                                        // Stores the next scene's spawn key under PlayerPosition
                                        // in PlayerPrefs.
                                        PlayerPrefs.SetString("PlayerPosition", "Tunel");
                                    }
                                }
                                
                            }
                            else
                            {
                                // Clearing activarCuandoInicia keeps this branch from running on
                                // later frames.
                                activarCuandoInicia = false;
                                dm.siguienteOracion = false;
                                dm.EndDialogue();
                                
                            }
                        }
                        
                        
                    }
                }
                else //reproducir automáticamente
                {
                    // Self-playing start dialogue: advances without input and, at the end, uses
                    // CambioEscena's LoadNextLevel unless a named scene is set.
                    dm.DisplayNextSentence();
                    if (!dm.dmEnUso && cambiarDeEscena && !cambio)
                    {
                        cambio = !cambio;
                        if (!cambioConNombre)
                        {
                            CambioEscena();
                        }
                        else FindObjectOfType<cambioDeEscena>().LoadLevelNameNoAsync(nombreEscena, true);
                    }
                }
            }
        }
    }

    void ActivarTimeline()
    {
        // Needs an assigned timeline, the activarTimeline flag and a finished talk. It plays the
        // child activar_Timeline, registers its MemoriaID, and clears entro so it fires once.
        if (timelineDialogo != null && activarTimeline 
            && !dm.talking //termina de hablar
            )
        {
            timelineDialogo.GetComponentInChildren<activar_Timeline>().ActivarTimeline();
            timelineDialogo.GetComponentInChildren<MemoriaID>().RegistrarID();
            entro = false;
        }
    }

    /// <summary>
    /// Starts this conversation, then stores the timeline on dm as timelineActual and pauses it.
    /// </summary>
    public void PausarTimelineEmpezarDialogo()
    {
        EmpezarDialogo();
        if (timelineDialogo != null)
        {
            dm.timelineActual = timelineDialogo;
            timelineDialogo.TimelinePause();
        }
    }

    void CambioEscena()
    {
        // Does nothing unless cambiarDeEscena is on and the manager has stopped talking.
        if(cambiarDeEscena && !dm.talking)
            FindObjectOfType<cambioDeEscena>().LoadNextLevel();      
    }
    /// <summary>
    /// Locks controls, sets the background Animator's "active" bool, clears activarCuandoInicia and
    /// requests LoadNextLevel; the final two-second wait only comes after the request.
    /// </summary>
    IEnumerator cambiarEscenaDesdeDialogo()
    {

        if (Player != null)
        {
            Player.GetComponent<ControlDisable>().DesactivarControl();
        }
        dm.Fondo.GetComponent<Animator>().SetBool("active", true);
        activarCuandoInicia = false;
        FindObjectOfType<cambioDeEscena>().LoadNextLevel();
        yield return new WaitForSeconds(2f);
    }
    
	/// <summary>
	/// Starts the dialogue unless the player is already talking; if Awake found no player, it
	/// starts unconditionally.
	/// </summary>
	public void TriggerDialogue ()
	{
        if (Player != null)
        {
            if (!Player.isTalking)
            {
                dm.StartDialogue(dialogue);
            }
                
        }
        else //primera escena
        {
            dm.StartDialogue(dialogue);
        }
    }

    public void OnTriggerEnter(Collider other) {
        if (puedeUsarEstaConversacion && other.CompareTag("Player")) {
            ThirdPersonChar player = other.gameObject.GetComponent<ThirdPersonChar>();
            // Ignores entry while a third-person player is talking, unless this trigger
            // self-plays.
            if (!FirstPerson && player != null && player.isTalking
                && !reproducirAutomaticamente
                )
            {
                return;
            }
            // Blocks resting while inside; OnTriggerExit restores it.
            if (!FirstPerson) player.puedeDescansar = false;
            if (!activarCuandoSaleDelTrigger) //si es que en todo caso se activa la conversación cuando ya se salió del trigger
            {
                // Without puedeEnAstral, a third-person player in enAstral gets no dialogue, while
                // FirstPerson always qualifies.
                if (!puedeEnAstral)
                {
                    if (FirstPerson) 
                    {
                        EmpezarDialogo();

                        // The coroutine starts after EmpezarDialogo has installed this trigger's
                        // overrides on the manager.
                        if (reproducirAutomaticamente)
                        {
                            StartCoroutine(reproducirAuto());
                        }
                        else
                        {
                            dm.reproducirAuto = false;
                        }
                    }
                    else if (!player.enAstral) //no está en prisma
                    {
                       
                        EmpezarDialogo();

                        if (reproducirAutomaticamente)
                        {
                            StartCoroutine(reproducirAuto());
                        }
                        else
                        {
                            dm.reproducirAuto = false;
                        }
                    }
                }
                else
                {
                    // puedeEnAstral starts the dialogue in any state but never launches auto-play
                    // here.
                    EmpezarDialogo();
                }
            }
            if (animarCuandoEntra) animacionCuandoEntra.SetBool("On", true);
        }
    }
    public void ReproducirAutoCoroutine()
    {
        // Started by name, so it can also be stopped by name.
        StartCoroutine("reproducirAuto");
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player")) {
            ThirdPersonChar player= other.gameObject.GetComponent<ThirdPersonChar>();
            // Mirrors the entry guard: a talking third-person player who leaves a manual trigger
            // keeps the conversation.
            if (!FirstPerson && player != null && !reproducirAutomaticamente && player.isTalking)
            {
                return;
            }
            if(animarCuandoEntra) animacionCuandoEntra.SetBool("On", false);
            if (icono_dialogo != null)
            {
                icono_dialogo.SetBool("signal", false);
            }
            
            if (!FirstPerson) player.puedeDescansar = true;
            if (FirstPerson || !player.enAstral || (dm.mochila && dm.dmEnUso && !activarCuandoSaleDelTrigger)) //en prisma solo sigue para terminar el diálogo de la mochila
            {
                // Normal triggers close the dialogue on exit; exit-activated ones start it here
                // instead.
                if (activarCuandoSaleDelTrigger == false)
                {
                    // Outside backpack dialogue, leaving ends the talk, and an entry-activated
                    // conversation that has been used destroys its trigger so it cannot replay.
                    if (!dm.mochila)
                    {
                        entro = false;
                        dm.siguienteOracion = false;
                        dm.EndDialogue();
                        if (activarCuandoEntra)
                        {
                            if (seUsoLaConversacion) //si ya se usó la conversación
                                DestruirConv();
                        }
                    }
                    else
                    {
                        // Backpack dialogue: with mochi off and not in enAstral it ends in a later
                        // frame through pararDialogoMoswig; in enAstral it ends and the trigger is
                        // destroyed at once.
                        if (!FirstPerson && !player.mochi.mochi && !player.enAstral //terminó la conversación y se fue
                            && !reproducirAutomaticamente) //o no se reproduce automáticamente
                        {
                            entro = false;
                            dm.siguienteOracion = false;
                            StartCoroutine("pararDialogoMoswig");
                        }
                        else if (!FirstPerson && player.enAstral) //cuando está en prisma y se va
                        {
                            entro = false;
                            dm.siguienteOracion = false;
                            dm.EndDialogue();
                            Destroy(gameObject);
                        }
                    }
                }
                else
                {
                    if (reproducirAutomaticamente) 
                    {
                        StartCoroutine(reproducirAuto());
                    }
                    else dm.reproducirAuto = false;
                }
            }
            
            

            

           
        }
    }

    IEnumerator pararDialogoMoswig()
    {
        // WaitForSeconds(0) moves EndDialogue and the destruction to a later frame.
        yield return new WaitForSeconds(0);
        dm.EndDialogue();
        Destroy(gameObject);
    }
	public void EmpezarDialogo ()
	{

        
        // Claims the shared manager for this trigger, then copies text, background, box and avatar
        // overrides, falling back to the defaults cached in Awake.
        dm.dialogoActual = this;

        if (playerQuieto && Player!=null)
        {
            Player.GetComponent<ControlDisable>().DesactivarControl();
        }
        if (reproducirAutomaticamente) dm.reproducirAuto = true;
        else dm.reproducirAuto = false;
        if (ojosRojosMoswig)
        {
            moswigAnim.SetBool("ojosRojos", true);
            dm.GetComponent<TextoTiembla>().enabled = true;
        }

        entro = true; //player entra al trigger
        // Turns off the RawImage in both the manager's background and this trigger's own
        // background.
        if (dialogoSinVideo)
        {
            if(dm.Fondo.GetComponentInChildren<RawImage>() != null) dm.Fondo.GetComponentInChildren<RawImage>().enabled = false;
            if(fondo != null) fondo.GetComponentInChildren<RawImage>().enabled = false;
        }
        
        if (texto != null)
            dm.dialogueText = texto;

        if (fondo != null) dm.Fondo = fondo;
        else dm.Fondo = fondoAux;

        if(CajaDialogo != null) dm.CajaDialogo = CajaDialogo;
        else dm.CajaDialogo = CajaDialogoAux;

        if (avatar != null)
        {
            dm.AvatarDelQueHabla = avatar;
        }
        else dm.AvatarDelQueHabla = null;
        // A disabled component still claims the manager and swaps the UI, but neither starts
        // talking nor shows the prompt.
        if (enabled)
        {
            // Sets dm.talking, yaHablo and seUsoLaConversacion right after starting, so Update's
            // manual path is blocked and exit may destroy the trigger.
            if (activarCuandoEntra)
            {
                TriggerDialogue();
                dm.talking = true;
                if (icono_dialogo != null) icono_dialogo.SetBool("signal", false);
                yaHablo = true;
                seUsoLaConversacion = true;

                if (playAudio)
                {
                    FindObjectOfType<AudioManager>().Play("title");
                    FindObjectOfType<AudioManager>().fadeAudio("title", 5, 0.2f);
                }
            }
            else
            {
                // Otherwise only the prompt is raised, and the action input in Update starts the
                // talk.
                icono_dialogo.SetBool("signal", true);
            }
        }
        
    }
    void DestruirConv()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Self-plays the talk: turns on auto mode and entro so Update advances without input, disables
    /// this collider so entry cannot re-fire, and holds dm.timeline true for one frame around
    /// StartDialogue.
    /// </summary>
    IEnumerator reproducirAuto()
    {
        dm.reproducirAuto = true;
        entro = true;
        if (Player != null && !FirstPerson)
        {
            // A boosted or dashing third-person player gets puedeReal set before the talk starts.
            if (Player.boosteado || Player.dashing)
            {
                Player.puedeReal = true;
            }
        }
        int numOracion = dm.oraciones.Count;


        if (dm.CajaDialogo != null)
            dm.CajaDialogo.SetBool("flecha", false);

        dm.timeline = true;

        if (GetComponent<Collider>())
        {
            GetComponent<Collider>().enabled = false;
        }
        dm.StartDialogue(dialogue); //arrancar conversación
        yield return null;
        dm.timeline = false;
    }

}
