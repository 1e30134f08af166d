/*
 * Plays a PlayableDirector when the player enters or leaves this trigger, or on Fire1 if keyboard
 * activation is set, and records play state in LevelManager.timelinePlaying. Timeline signals call
 * the public methods to start dialogue, pause the timeline during dialogue, or destroy or disable
 * the trigger when it is done. Awake picks the dialogue trigger before Start reads its
 * DialogueManager, so the language value must already be saved when this object loads.
 */
using UnityEngine;
using UnityEngine.Playables;

public class activar_Timeline : MonoBehaviour
{
    public PlayableDirector timeline;

    public bool activarConTeclado;

    public bool destruirTimeline;
    public bool desactivarAlSalir;
    [SerializeField] private bool activarAlSalir;
    [SerializeField] private PlayableDirector timelineExterno;

    public ThirdPersonChar Player;

    public bool contieneDialogo;
    public DialogueTrigger triggerDialogo;
    private DialogueManager dm;

    [SerializeField] private bool timelineSoloFuncionaEnAstral;

    [SerializeField] private bool pauso;



    private LevelManager levelManager;
    /// <summary>
    /// With contieneDialogo set, the saved "lenguaje" value picks a child dialogue trigger: 0 takes
    /// "TriggerDialogo_en", 1 takes "TriggerDialogo_esp", and any other value keeps the inspector
    /// one. If the named child is missing, Find returns null and the .gameObject access throws.
    /// </summary>
    void Awake()
    {
        if(contieneDialogo)
        {
            if (PlayerPrefs.GetInt("lenguaje") == 0)
            {
                triggerDialogo = transform.Find("TriggerDialogo_en").gameObject.GetComponent<DialogueTrigger>();
            }
            if (PlayerPrefs.GetInt("lenguaje") == 1)
            {
                triggerDialogo = transform.Find("TriggerDialogo_esp").gameObject.GetComponent<DialogueTrigger>();
            }
            
        }

    }

    void Start()
    {
        // A director on this same object replaces the one set in the inspector; without one, the
        // assigned timeline is kept.
        if (GetComponent<PlayableDirector>() != null)
        {
            timeline = GetComponent<PlayableDirector>();
        }
        
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<ThirdPersonChar>();
        levelManager = FindObjectOfType<LevelManager>();
        // dm is read from the dialogue trigger only once, here, and the dialogue methods below
        // rely on it.
        if (triggerDialogo != null)
        {
            dm = triggerDialogo.dm;
        }
        else
        {
            print("Falta ponerle el Tag -DialogoMemoria- al -DialogueManager-" );
        }
        
    }

    void Update()
    {
        if (activarConTeclado && timeline != null && Input.GetButtonDown("Fire1"))
        {
            timeline.Play();
        }
    }

    /// <summary>
    /// What happens on exit depends on activarAlSalir. Without it, a destruirTimeline trigger
    /// removes itself once the player leaves. With it, both timelines start, but only when the
    /// leaving player's mochi.mochi flag is true. The enabled check makes a disabled component
    /// ignore exits.
    /// </summary>
    private void OnTriggerExit(Collider c)
    {
        if(c.gameObject.tag == "Player" && enabled)
        {
            if (!activarAlSalir)
            {
                if (timeline != null && destruirTimeline)
                {
                    Destroy(gameObject);
                }
                
                if(timelineExterno != null && destruirTimeline)
                {
                    Destroy(gameObject);
                }
            }

            if(activarAlSalir && c.GetComponent<ThirdPersonChar>().mochi.mochi)
            {
                if (timeline != null)
                {
                    timeline.Play();
                }
               

                if (timelineExterno != null && enabled == true)
                {
                    timelineExterno.Play();
                }
            }

            if (desactivarAlSalir)
            {
                timeline.Play();
            }
                        
        }
        
    }

    private void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.CompareTag("Player"))
        {
            EntroTimeline();
        }
    }

    /// <summary>
    /// Meant for a timeline signal; pauso records that the pause happened.
    /// </summary>
    public void TimelinePause()
    {
        timeline.Pause();
        pauso = true;
    }

    public void EmpezarDialogoTimeline()
    {
        if(triggerDialogo != null)
        {
            // Registers this trigger as the manager's current timeline before the dialogue starts.
            dm.timelineActual = this;
            triggerDialogo.EmpezarDialogo();
        }
    }

    public void PausarTimelineMientrasDialogo()
    {
        if(triggerDialogo != null)
        {
            dm.timelineActual = this;
            // Turns off the player's Animator and pauses the timeline while the dialogue runs;
            // this class does not turn the Animator back on.
            Player.GetComponent<Animator>().enabled = false;
            triggerDialogo.EmpezarDialogo();
            timeline.Pause();
            pauso = true;
        }
    }

    /// <summary>
    /// Starts the dialogue and its automatic playback while the timeline keeps running; unlike the
    /// two methods above, it does not set timelineActual.
    /// </summary>
    public void DialogoSinPausar()
    {
        if(triggerDialogo != null)
        {
            triggerDialogo.EmpezarDialogo();
            triggerDialogo.ReproducirAutoCoroutine();
        }
    }

    /// <summary>
    /// Clears the level flag before removing the object, so the level is not left marked as playing
    /// a timeline.
    /// </summary>
    public void DestruirTimelineSignal()
    {
        levelManager.timelinePlaying = false;
        Destroy(gameObject);
    }

    public void DesactivarTimeline()
    {
        levelManager.timelinePlaying = false;
        gameObject.SetActive(false);
    }

    public void ActivarTimeline()
    {
        levelManager.timelinePlaying = true;
        timeline.Play();
    }

    /// <summary>
    /// Acts only for triggers that start on entry; the level flag is set for this trigger's own
    /// timeline but not for timelineExterno.
    /// </summary>
    public void EntroTimeline()
    { 
        if (!activarAlSalir)
        {
            if (timeline != null && enabled == true)
            {
                timeline.Play();
                levelManager.timelinePlaying = true;
            }

            if (timelineExterno != null && enabled == true)
            {
                timelineExterno.Play();
            }

        }
    }
}
