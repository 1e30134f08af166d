/*
 * Runs a typewriter-style dialogue. StartDialogue opens the UI, freezes the player and queues a
 * Dialogue's sentences. Each DisplayNextSentence call then pops one sentence and types it in the
 * TypeSentence coroutine. While a sentence is typing, Update turns an action press into
 * finishOracion, and TypeSentence then calls FinishSentence to show the whole sentence. When the
 * queue is empty, EndDialogue closes the UI, TerminarConversacion restores the trigger and the
 * player, and BuscarQuest notifies the trigger's quest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Cinemachine;
using VisualDesignCafe.Rendering.Nature;

/// <summary>
/// Serialized data for one conversation: the speaker name shown in nameText and the sentences,
/// which are shown in array order.
/// </summary>
[System.Serializable]
public class Dialogue
{
    
    public string nombre;

    [TextArea(3, 10)]
    [NonReorderable]
    public string[] oraciones;
    
}

public class DialogueManager : MonoBehaviour
{
    
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI dialogueText;
    public GameObject AvatarDelQueHabla;
    public GameObject Fondo;

    public Animator CajaDialogo;
    public Animator animCam;

    /// <summary>
    /// Holds the sentences still to be shown. StartDialogue refills it, and DisplayNextSentence
    /// ends the dialogue when it is empty. It is created in Start, so it is null until then.
    /// </summary>
    public Queue<string> oraciones;

    /// <summary>
    /// Set to true when a sentence starts and back to false once it is fully shown: at once when
    /// not auto-playing, or 2.5 seconds later when auto-playing.
    /// </summary>
    public bool siguienteOracion;
    public bool talking;
    [Space(5)][Header("Acá va el Player:")]
    public ControlDisable control;
    /// <summary>
    /// When this is set, a Mochila must exist in the scene. Start only looks one up in that case,
    /// and later code uses Moswig whenever mochila is on and FirstPerson is off. With mochila on,
    /// the button sound and DesactivarControl are skipped.
    /// </summary>
    public bool mochila;
    public ThirdPersonChar Player;
    
    public bool dmEnUso;
    public Mochila Moswig;
    bool coroutine;
    public bool timeline;
    public bool reproducirAuto;
    public float[] tiempoDeOracion;
    /// <summary>
    /// Counts DisplayNextSentence calls for the current dialogue. With three sentences, calls 1 to
    /// 3 show them; the fourth call reaches 4, ends the dialogue and resets the count to 0.
    /// </summary>
    public int numeroOracion;

    [SerializeField] private bool FirstPerson;
    private cambioDeEscena levelLoader;

    [HideInInspector] public DialogueTrigger dialogoActual;

    public bool terminoConversacion;
    /// <summary>
    /// Set by Update on an action press. TypeSentence clears it before each character, so only a
    /// press made during that character's wait skips the sentence.
    /// </summary>
    bool finishOracion;
    /// <summary>
    /// True at the start and at the end of a sentence. It turns false only after an ordinary
    /// character's wait, so presses made before the first letter is typed, or after the sentence is
    /// complete, never set finishOracion.
    /// </summary>
    bool termino;


    [HideInInspector]public activar_Timeline timelineActual;


    void Start()
    {
        if (mochila)
        {
            Moswig = FindObjectOfType<Mochila>();
        } 
        oraciones = new Queue<string>();
        Player = FindObjectOfType<ThirdPersonChar>();
        levelLoader = FindObjectOfType<cambioDeEscena>();
    }
    
    
    public void StartDialogue(Dialogue dialogue)
    {

        // The trigger's collider is turned off for the whole conversation so it cannot fire again.
        // TerminarConversacion turns it back on.
        if (dialogoActual != null)
        {   
            if( dialogoActual.GetComponent<BoxCollider>() != null)
            {
                dialogoActual.GetComponent<BoxCollider>().enabled = false;
            }
        }


        dialogueText.GetComponent<TextMeshProUGUI>().enabled = true;

        
        if(Player != null)
        {
            Player.pararCoroutinesYAnimaciones();
            Player.puedeDescansar = false;

        }


        if (!FirstPerson)
        {
            if (mochila)
            {
                Moswig.anim.SetBool("moswigTalking", true);
            }

        }

        if(Fondo != null)
        {
            Fondo.SetActive(true);
        }
        
        if(AvatarDelQueHabla != null)
        {
            AvatarDelQueHabla.SetActive(true);
        }
        if(CajaDialogo != null)
        {
            CajaDialogo.SetBool("isOpen", true);
        }

        if(animCam != null)
        {
            animCam.SetBool("talkingCam", true);
        }

        talking = true;
        
        if(Player != null)
        {
            Player.isTalking = true;
        }
        
        if(nameText != null)
        {
            nameText.text = dialogue.nombre;
        }

        dmEnUso = true;
        terminoConversacion = false;

        // Clearing first drops any sentences left over from a conversation that did not reach its
        // end.
        oraciones.Clear();
        
        foreach (string oracion in dialogue.oraciones)
        {
            oraciones.Enqueue(oracion);
        }
        if (mochila)
        {
            CajaDialogo.SetBool("flecha", false);
        }
        
        DisplayNextSentence();
    }

    public void DisplayNextSentence()
    {
        numeroOracion += 1;
        if (!mochila)
        {
            AudioManager.instance.Play("button");
        }
        else
        {
            if (!FirstPerson)
            {
                Moswig.anim.SetBool("moswigTalking", true);
            }
        }

        if (!mochila) 
        {
            if (control != null)
            {
                
                control.DesactivarControl();
            }
            
        }

        siguienteOracion = true;

        // An empty queue means the last sentence was already shown. This call then ends the
        // conversation instead of typing, and BuscarQuest runs only after EndDialogue has reset
        // the UI and the flags.
        if (oraciones.Count == 0)
        {
            numeroOracion = 0;
            EndDialogue();

            BuscarQuest();

            return;
        }

        string oracion = oraciones.Dequeue();
        
        // Stops the previous sentence's typing so that two coroutines never write to dialogueText
        // at once. It also cancels any pending DisplayNextSentenceCoroutine or
        // TerminarConversacion on this component.
        StopAllCoroutines();
        
        StartCoroutine (TypeSentence(oracion));
        
    }
    
    /// <summary>
    /// Auto-play delay: 2.5 seconds after a sentence finishes typing, siguienteOracion goes false.
    /// </summary>
    public IEnumerator DisplayNextSentenceCoroutine()
    {
        yield return new WaitForSeconds(2.5f);

        siguienteOracion = false;
    }
    
    private void Update() {



        if ( !reproducirAuto && dmEnUso && InputManager.Instance.PlayerAccion() && !termino)
        {   
            finishOracion = true;
            
            
        }
    }

    IEnumerator TypeSentence(string oracion){

        dialogueText.text = "";
        termino = true;

        foreach (char letter in oracion.ToCharArray())
        {   
            if (!coroutine)
            {   
                finishOracion = false;
                AudioManager.instance.Play("char");
                
                dialogueText.text += letter;

                // Per-character waits are 0.3 s after a period, 0.15 s after a comma and 0.03 s
                // otherwise. For example, "Hi, yo." takes 0.6 s: five ordinary characters, one
                // comma and one period.
                if (letter == '.')
                {
                
                    yield return new WaitForSeconds(0.3f);
                } else if (letter == ',')
                {
                    yield return new WaitForSeconds(0.15f);
                }
                else
                {
                    yield return new WaitForSeconds(0.03f); 
                    termino = false;
                }

               
                // The skip is checked after the wait, so the current character is already shown.
                // FinishSentence then fills in the rest, and yield break ends this coroutine.
                if ((finishOracion && !reproducirAuto))
                {
                    FinishSentence(oracion);
                    finishOracion = false;
                    termino = true;
                    yield break;
                   
                }
            }

        }

        finishOracion = false;
        termino = true;

        if (mochila && !FirstPerson)
        {
            Moswig.anim.SetBool("moswigTalking", false);
        }

        // In auto-play, the next-sentence delay starts only if the text equals the whole sentence.
        if (reproducirAuto)
        {
            if (dialogueText.text == oracion)
            {
                StartCoroutine(DisplayNextSentenceCoroutine());
            }
        }
        else
        {
            siguienteOracion = false;
        }
        
        
            
        

        
        
    }

    /// <summary>
    /// Called from inside TypeSentence on a skip. The running loop ends itself with yield break
    /// right after this returns.
    /// </summary>
    void FinishSentence(string oracion)
    {
        StopCoroutine(TypeSentence(oracion));
        dialogueText.text = oracion;
        coroutine = true;
        
        if (mochila & !FirstPerson)
        {
            Moswig.anim.SetBool("moswigTalking", false);
        }

        if (!reproducirAuto ) 
        {
            siguienteOracion = false;
            coroutine = false;
        }
    }

    public void EndDialogue()
    {
        
        dialogueText.GetComponent<TextMeshProUGUI>().enabled = false;

        // If a timeline is registered, the player's Animator is re-enabled and the timeline is
        // resumed. The reference is then cleared so a later EndDialogue does not resume it again.
        if (timelineActual != null)
        {
            Player.GetComponent<Animator>().enabled = true;
            timelineActual.timeline.Resume();
            timelineActual = null;
        }
        

        if (Fondo != null)
        {
            Fondo.SetActive(false);
        }
        

        if (AvatarDelQueHabla != null)
        {
            AvatarDelQueHabla.SetActive(false);
            
        }

        if (!mochila)
        {
            // Control returns only for conversations that are not flagged as timeline, and only
            // while talking is still true.
            if (talking && !timeline)
            {
                
                if (control != null)
                {
                    control.ActivarControl();
                }
                
                
            }

        }
        

        if(CajaDialogo != null)

        {
            CajaDialogo.SetBool("isOpen", false);
            CajaDialogo.SetBool("flecha", false);
        }
        
        if (animCam != null)
        {   
                    
            animCam.SetBool("talkingCam", false);
            if (CajaDialogo != null)
            {
                CajaDialogo.SetBool("flecha", false);
            }
        }

        dmEnUso = false;
        terminoConversacion = true;  

        if (mochila && !FirstPerson)
        {
            Moswig.anim.SetBool("moswigTalking", false);
            Moswig.anim.SetBool("ojosRojos", false);
            if(GetComponent<TextoTiembla>() != null)
            {
                GetComponent<TextoTiembla>().enabled = false;
            }
        }

        // Triggers marked activarCuandoEntra are destroyed after one use. Destroy takes effect at
        // the end of the frame, so TerminarConversacion, started below, can still read
        // dialogoActual.
        if (dialogoActual != null)
        {
            if (dialogoActual.activarCuandoEntra)
            {
                Destroy(dialogoActual.gameObject);
            }
        }

        // The coroutine is started by name, and its code up to the first yield runs immediately
        // inside this call.
        StartCoroutine("TerminarConversacion");
        
    }

    /// <summary>
    /// Undoes StartDialogue's changes to the trigger and the player, lets a pending scene load go
    /// ahead, then keeps talking true for one more second. levelLoader is read without a null
    /// check, so Start must have found a cambioDeEscena.
    /// </summary>
    IEnumerator TerminarConversacion()
    {   
        
        if (dialogoActual != null && dialogoActual.GetComponent<BoxCollider>() != null)
        {
            dialogoActual.GetComponent<BoxCollider>().enabled = true;

        }

        if (Player != null)
        {
            Player.isTalking = false;
        }


        if (Player != null)
        {
            if (dialogoActual != null)
            {
                if (dialogoActual.playerQuieto)
                {
                    Player.GetComponent<ControlDisable>().ActivarControl();
                }
            }
        }

        if(levelLoader.cargarEscenaAlFinalizarDialogo == true)
        {
            levelLoader.AllowCargarEscena();
        }
                
        yield return new WaitForSeconds(1f);
        // A StopAllCoroutines from a new sentence within this second cancels the wait, and talking
        // then keeps the value StartDialogue set.
        talking = false;
    }

    /// <summary>
    /// Lets the current trigger's quest react to the end of the conversation. It does nothing if
    /// there is no trigger or no quest.
    /// </summary>
    void BuscarQuest()
    {
        if(dialogoActual != null)
        {
            if(dialogoActual.quest != null)
            {
                dialogoActual.quest.BuscarDialogoAlFinal();
            }
        }
        
        
    }
    
}
