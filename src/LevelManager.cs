/*
 * Runs the scripted progress of one scene, chosen by the Nivel flags ticked in the inspector.
 * Awake caps the frame rate, gathers tagged objects and applies saved start positions. Start hides
 * marks, astral objects and start-disabled objects and finds the save indicator. Update then polls
 * the player's Simbolo and wing counts each frame to open energy boxes, show light rays, reveal
 * triggers and play temple timelines. Puzzle flags make each step fire once, and the cam array
 * passes a step from a delayed coroutine to the timeline playback in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Playables;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Variables;

public class LevelManager : MonoBehaviour
{
    public ThirdPersonChar Player;
    
    // Debug - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    [SerializeField] private bool resetAlas;
    [SerializeField] private bool setAlas;
    [SerializeField] private int setNumAlas;
    
    // Nivel 0 - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    [SerializeField] public Volume PPAstral;   
    [SerializeField] public GameObject[] desactivarAlInicio;
    public GameObject[] destruirAlConseguirSimbolos;
    public GameObject[] rayoDeLuzSimbolo;
    public GameObject[] dorb;
    public GameObject[] cajaDeEnergia;
    public Animator[] cajaAnimator;
    public GameObject[] placaTemplo;
    public GameObject[] timelineTemplo;
    private GameObject[] azules;
    
    private bool puzzle0;
    private bool puzzle1;
    private bool puzzle2;
    private bool puzzle3;
    
    // Nivel 1 - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    [Header("OPCIONES NIVEL 0")] 
    [SerializeField] public bool Nivel0;
    private bool bloqueoPuente;
    
    [Header("OPCIONES NIVEL 1")]
    [SerializeField] public bool Nivel1;
    [SerializeField] private recargaRojo prismaBuhoEntrada;
    public recargaRojo prismaBuho;
    public GameObject alaTutorial;
    [SerializeField] private GameObject[] DesactivarNivel1;
    [SerializeField] private GameObject[] ActivarNivel1;
    
    // Nivel 2 - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    [Header("OPCIONES NIVEL 2")]
    [SerializeField] public bool Nivel2;
    
    
    // Nivel 3 - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    [Header("OPCIONES NIVEL 3")]
    [SerializeField] public bool Nivel3;
    
    
    // Nivel 4 - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    [Header("OPCIONES NIVEL 4")]
    [SerializeField] public bool Nivel4;
    
    
    // Nivel 5 - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    [Header("OPCIONES NIVEL 5")]
    [SerializeField] public bool Nivel5;
    
    // Final - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    [Header("OPCIONES FINAL")]
    [SerializeField] private bool final;
    
    public float tiempoAutodestruccion;
    [SerializeField] public GameObject[] objetosAstrales;
    [SerializeField] public GameObject[] objetosReales;
    [SerializeField] private GameObject[] objetosFisicos;
    [SerializeField] public List<GameObject> memoriasH = new List<GameObject>();
    
    
    public GameObject[] memorias;
    public activar_Timeline timelineCollector;
    public activar_Timeline timelineShushus;
    public activar_Timeline timelineKou;
    public activar_Timeline timelineKublin;
    
    public activar_Timeline timelineHum;
    
    private bool puzzle4;
    public bool[] cam;
    public Tutorial tutorial;
    [SerializeField] private int ValorMemoriasGlobal;
    private GameObject[] ObjetosRojos;

    public GameObject saving;
    
    [SerializeField] private GameObject timelineDash;
    
    public bool timelinePlaying;
    
    // Prisma - -------------------------------------------------------------------
    // Controla la sensación de prisma, un post procesado, el girado de la cámara, etc.
    public Vector3 prismaActualTransform;
    public bool prismaActivo;
    [GradientUsage(true)]
    public Gradient gradientPrisma;
    
    
    
    // Save Game - - -
    public string nombreSave;
    public int valorSave;

    [Header("Para el último level, cuenta la cantidad de veces que entró al trigger Agua.")]
    [SerializeField] private float cantidadVecesQueEntro;
    [SerializeField] private GameObject[] TriggerParaActivar;
    
    [SerializeField] private GameObject[] tecladoTag;
    [SerializeField] private GameObject[] joyTag;
    [SerializeField] private Interactuable[] triggerDesactivarNivelTemplo;
    
    private cambioDeEscena levelLoader;

    private void Awake()
    {
        Application.targetFrameRate = 60;
        // Releases assets that nothing references any more, at level load.
        Resources.UnloadUnusedAssets();
        // FindGameObjectsWithTag returns only active objects, so both prompt sets are captured
        // here, before EstadoJoystick hides one of them; a hidden set could not be found again
        // later.
        tecladoTag = GameObject.FindGameObjectsWithTag("Teclado");
        joyTag = GameObject.FindGameObjectsWithTag("Joystick");
        
        if (Nivel1)
        {
            Nivel1Config();
        }

        if (resetAlas)
        {
            Player.quitarAlas();
        }

        if (setAlas)
        {
            // Writes the inspector value straight into the saved global wing count.
            PlayerPrefs.SetInt("AlasGlobal", setNumAlas);
        }
        // Level 5 marks every blue-tagged animator as already scanned and moves the player to a
        // saved area.
        if (Nivel5)
        {
            azules = GameObject.FindGameObjectsWithTag("Azul");
            for (int i = 0; i < azules.Length; i++)
            {
                azules[i].GetComponent<Animator>().SetBool("escaneado", true);
            }
            
            if (PlayerPrefs.GetInt("Pradera") == 1)
            {
                Player.transform.position = new Vector3(1627, 100, 855);
            }

            // Checked after Pradera, so if both flags are 1 the Bosque position wins.
            if (PlayerPrefs.GetInt("Bosque") == 1)
            {
                Player.transform.position = new Vector3(385, 100, 295);
            }
            
        }
        // These arrays replace any inspector values with whatever is active and tagged at load;
        // objetosAstrales has to be gathered here, before Start deactivates its objects.
        ObjetosRojos = GameObject.FindGameObjectsWithTag("Rojo");
        objetosAstrales = GameObject.FindGameObjectsWithTag("Astral");
        objetosReales = GameObject.FindGameObjectsWithTag("Real");
        objetosFisicos = GameObject.FindGameObjectsWithTag("ObjetoFisico");
        levelLoader = FindObjectOfType<cambioDeEscena>();
    }
    
    
    // Nivel 1 - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    private void Nivel1Config()
    {
        // Sets resetAlas only when exactly four wings are saved globally.
        if (PlayerPrefs.GetInt("AlasGlobal") == 4)
        {
            resetAlas = true;
        }
    }

    /// <summary>
    /// Shows the tutorial wing one second after the coroutine is started.
    /// </summary>
    private IEnumerator ActivarAlaNivel1()
    {
        yield return new WaitForSeconds(1f);
        alaTutorial.SetActive(true);
    }
    
    /// <summary>
    /// Waits five seconds, then clears the escaneado flag on every red-tagged object that has an
    /// Animator; objects without one are skipped.
    /// </summary>
    public IEnumerator ActivarObjetosRojos()
    {
        yield return new WaitForSeconds(5);
        foreach (var o in ObjetosRojos)
        {
            if (o.gameObject.GetComponent<Animator>() != null)
            {
                o.gameObject.GetComponent<Animator>().SetBool("escaneado", false);
            }
        }
    }

    private GameObject[] explorationMarks;

    void Start()
    {
        // Marks are found while still active, since the tag search skips inactive objects, and are
        // then hidden until Update shows them.
        explorationMarks = GameObject.FindGameObjectsWithTag("ExplorationMark");
        
        foreach (var mark in explorationMarks)
        {
            mark.SetActive(false);
        }
        
        // Null entries are skipped, so a destroyed astral object does not stop the loop.
        foreach (var o in objetosAstrales)
        {
            if (o != null)
            {
                o.SetActive(false);
            }
        }

        // Picks the right prompt set before the first frame is drawn.
        EstadoJoystick();

        foreach (var o in desactivarAlInicio)
        {
            if (o != null)
            {
                o.SetActive(false);
            }
        }
        
        // Adds to the list rather than replacing it, so entries set in the inspector are kept.
        memoriasH.AddRange(GameObject.FindGameObjectsWithTag("MemoriaHum")); 
        
        if (saving == null)
        {
            print("LevelManager: Falta agregar el Saving");
        }
        // The inspector reference is always replaced by the active object tagged Saving, which is
        // then hidden until Saving() shows it; the lookup needs that object to be active when
        // Start runs.
        saving = GameObject.FindWithTag("Saving");
        saving.SetActive(false);

        if (Nivel4)
        {
            // In level 4, three or more saved gifts turn on every object in TriggerParaActivar.
            if (PlayerPrefs.GetInt("CantidadRegalos") >= 3)
            {
                foreach (GameObject o in TriggerParaActivar)
                {
                    o.SetActive(true);
                }
                print("Debería aparecer Khilar");
            }
        }
    }
    
    void Update()
    {
        EstadoJoystick();
        
        
        // Exploration marks appear only outside the astral state, with GameStyle 1, and while the
        // player is resting; in the other cases under these first two conditions they are hidden.
        if (!Player.enAstral && PlayerPrefs.GetInt("GameStyle") == 1)
        {
            if (Player.descansando)
            {
                foreach (var mark in explorationMarks)
                {
                    if (mark != null)
                    {
                        // Opacity stays 1 up to 10 units away and falls linearly to 0 at 1000
                        // units: at 505 units, (505 - 10) / 990 = 0.5, so the mark is half
                        // visible; the value is written to the material's Alpha_ float.
                        mark.SetActive(true);

                        // Calcular la distancia entre el objeto y el jugador
                        float distance = Vector3.Distance(mark.transform.position, Player.transform.position);

                        // Ajustar la opacidad dependiendo de la distancia
                        // A medida que la distancia aumenta, la opacidad disminuye.
                        // El valor mínimo de opacidad es 0 (completamente transparente)
                        // y el valor máximo es 1 (completamente visible).

                        // Esta es una fórmula simple de interpolación que da un paso gradual.
                        float opacity = 1f - Mathf.Clamp01((distance - 10f) / (1000f - 10f));

                        // Asignar la opacidad calculada al objeto
                        mark.transform.GetComponent<SpriteRenderer>().material.SetFloat("Alpha_", opacity);
                    }
                }
            }
            else
            {
                foreach (var mark in explorationMarks)
                {
                    if (mark != null)
                    {
                        mark.SetActive(false);
                    }
                }
            }
            
        }
        if (Nivel3)
        {
            // In level 3, once four wings are collected, every object in
            // destruirAlConseguirSimbolos is destroyed.
            if (Player.cantidadAlasRecolectadas >= 4 && destruirAlConseguirSimbolos.Length > 0)
            {
                for (int i = 0; i < destruirAlConseguirSimbolos.Length; i++)
                {
                    Destroy(destruirAlConseguirSimbolos[i].gameObject);
                }
            }
            
            // Timelines start only while the player is neither talking nor inside a player
            // timeline, so a camera requested mid-dialogue waits until that ends. Once a cam flag
            // is set, its timeline is played, and its ID registered, on each such frame.
            if (Player.isTalking == false && Player.playerTimelinePlaying == false)
            {
                if (cam[0])
                {
                    if (timelineTemplo[0] != null)
                    {
                        timelineTemplo[0].GetComponent<activar_Timeline>().timeline.Play();
                    }
                }
                if (cam[1])
                {
                    if (timelineTemplo[1] != null)
                    {
                        timelineTemplo[1].GetComponent<activar_Timeline>().timeline.Play();
                        RegistrarID("TimelineTemplo01",0);
                    }
                }
                if (cam[2])
                {
                    if (timelineTemplo[2] != null)
                    {
                        timelineTemplo[2].GetComponent<activar_Timeline>().timeline.Play();
                        RegistrarID("TimelineTemplo02",0);
                    }
                }

                // Ultima camara
                if (cam[3])
                {
                    print("ENTRA AQUÍ TROESMA");
                    if (timelineTemplo[3] != null)
                    {
                        print("ENTRA AQUÍ TROESMA");
                        timelineTemplo[3].GetComponent<activar_Timeline>().timeline.Play();
                        RegistrarID("TimelineTemplo00",0);
                    }
                }
            }

            // Steps unlock by symbols and wings: 1 symbol sets cam[3], 2 symbols with 1 wing
            // cam[0], 3 with 2 cam[1], 4 with 3 cam[2]; each puzzle flag makes its step fire only
            // once.
            if (!puzzle0 && Player.Simbolo >= 1)
            {
                puzzle0 = true;
                // ActivarCamara raises the cam flag 0.3 seconds later; the timeline itself is
                // started by the block above on a following frame.
                StartCoroutine(ActivarCamara(3));
            }
            
            if (!puzzle1 && Player.Simbolo >=2 && Player.cantidadAlasRecolectadas >= 1)
            {
                rayoDeLuzSimbolo[0].SetActive(true);
                puzzle1 = true;
                // ActivarInteractuable is a coroutine, so it only runs when passed through
                // StartCoroutine.
                StartCoroutine(triggerDesactivarNivelTemplo[0].ActivarInteractuable());
                StartCoroutine(ActivarCamara(0));
            }
            
            if (!puzzle2 && Player.Simbolo >= 3 && Player.cantidadAlasRecolectadas >= 2)
            {
                puzzle2 = true;
                Destroy(cajaDeEnergia[1]);
                StartCoroutine(ActivarCamara(1));
                StartCoroutine(triggerDesactivarNivelTemplo[1].ActivarInteractuable());
            }

            if (!puzzle3 && Player.Simbolo >= 4 && Player.cantidadAlasRecolectadas >= 3)
            {
                rayoDeLuzSimbolo[2].SetActive(true);
                puzzle3 = true;
                StartCoroutine(ActivarCamara(2));
                StartCoroutine(triggerDesactivarNivelTemplo[2].ActivarInteractuable());
            }
            
            // Exactly four wings, not four or more, opens the last trigger, ray and box; puzzle4
            // keeps this from repeating.
            if (!puzzle4 && Player.cantidadAlasRecolectadas == 4)
            {
                puzzle4 = true;
                StartCoroutine(triggerDesactivarNivelTemplo[3].ActivarInteractuable());
                rayoDeLuzSimbolo[3].SetActive(true);
                cajaAnimator[3].SetBool("active", false);
                Destroy(cajaDeEnergia[3]);
            }
        }

        if (Nivel5)
        {
            // With two symbols and one wing, the first box opens with its timeline unless the
            // saved position is Tunel. In that case only the ray at index 2 is hidden and puzzle1
            // stays false, so the check repeats on the next frame.
            if (!puzzle1 && Player.isTalking == false && Player.playerTimelinePlaying == false &&
                cajaDeEnergia[0] != null && cajaAnimator[0] != null && Player.Simbolo >= 2 &&
                Player.cantidadAlasRecolectadas >= 1)
            {
                if (PlayerPrefs.GetString("PlayerPosition") != "Tunel")
                {
                    timelineTemplo[0].GetComponent<PlayableDirector>().Play();
                    cajaAnimator[0].SetBool("active", false);
                    Destroy(cajaDeEnergia[0]);
                    puzzle1 = true;
                }
                else
                {
                    rayoDeLuzSimbolo[2].SetActive(false);
                }
            }

            if (!puzzle2 && Player.isTalking == false && Player.playerTimelinePlaying == false && Player.Simbolo >= 4 &&
                PlayerPrefs.GetInt("AlasGlobal") >= 2 && cajaDeEnergia[1] != null && cajaAnimator[1] != null)
            {
                // The cutscene plays only when the global count is exactly 2, since the outer test
                // needs at least 2; with 3 or more saved wings the box opens without it.
                if (PlayerPrefs.GetInt("AlasGlobal") < 3)
                {
                    timelineTemplo[1].GetComponent<PlayableDirector>().Play();
                }
                cajaAnimator[1].SetBool("active", false);
                Destroy(cajaDeEnergia[1]);
                puzzle2 = true;
            }

            // Fires once, when exactly three wings are saved globally.
            if (!puzzle3 && Player.isTalking == false && Player.playerTimelinePlaying == false && 
                PlayerPrefs.GetInt("AlasGlobal") == 3)
            {
                if (PlayerPrefs.GetInt("AlasGlobal") < 4)
                {
                    timelineTemplo[2].GetComponent<PlayableDirector>().Play();
                }
                puzzle3 = true;
            }
            
            // Door triggers open from either the specific forest wing flag or the global count;
            // they are only switched on here, never off.
            if (PlayerPrefs.GetInt("AlaBosque03") == 1 || PlayerPrefs.GetInt("AlasGlobal") == 3)
            {
                triggerPuertas[0].SetActive(true);
            }
            if (PlayerPrefs.GetInt("AlaBosque04") == 1 || PlayerPrefs.GetInt("AlasGlobal") == 4)
            {
                triggerPuertas[1].SetActive(true);
                
            }
            
            
            // The ray at index 2 shows only while exactly two wings are held. This runs after the
            // puzzle1 branch, so in the same frame it overrides a hide done there.
            if (Player.cantidadAlasRecolectadas == 2 )
            {
                rayoDeLuzSimbolo[2].SetActive(true);
            }
            else
            {
                rayoDeLuzSimbolo[2].SetActive(false);
            }

            // While bloqueoPuente is false, two or more wings remove cajaDeEnergia[3].
            if (bloqueoPuente == false)
            {
                if (Player.cantidadAlasRecolectadas >= 2)
                {
                    Destroy(cajaDeEnergia[3]);
                }
            }
        }

        if (final)
        {
            // Final level: the water-trigger count reveals TriggerParaActivar entries 0, 1 and 2
            // at counts 2, 4 and 5. Counts 1 and 3 add nothing, and earlier reveals stay active
            // because nothing here turns them off.
            if (cantidadVecesQueEntro == 2)
            {
                if (TriggerParaActivar[0] != null)
                {
                    TriggerParaActivar[0].SetActive(true);
                }
            }
            else if (cantidadVecesQueEntro == 4)
            {
                if (TriggerParaActivar[1] != null)
                {
                    TriggerParaActivar[1].SetActive(true);
                }
            }
            else if (cantidadVecesQueEntro == 5)
            {
                if (TriggerParaActivar[2] != null)
                {
                    TriggerParaActivar[2].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Hides the object, rather than destroying it, after tiempoAutodestruccion seconds.
    /// </summary>
    private IEnumerator destruir(GameObject o)
    {
        yield return new WaitForSeconds(tiempoAutodestruccion);
        o.SetActive(false);
    }

    /// <summary>
    /// Delays the flag that Update reads to start timelineTemplo[num]; num has to be a valid index
    /// in cam.
    /// </summary>
    private IEnumerator ActivarCamara(int num)
    {
        yield return new WaitForSeconds(0.3f);
        cam[num] = true;
    }

    /// <summary>
    /// Shows the saving indicator for three seconds; this needs Start to have found it first.
    /// </summary>
    public IEnumerator Saving()
    {
        saving.SetActive(true);
        yield return new WaitForSeconds(3f);
        saving.SetActive(false);
    }

    [SerializeField] private GameObject[] triggerPuertas;
    
    /// <summary>
    /// Stores 1 under the given key as a done flag that other scripts can check.
    /// </summary>
    public void RegistrarID(string nombreSave, int valorSave)
    {
        valorSave = 1;
        PlayerPrefs.SetInt(nombreSave, valorSave);
    }
    
    public void cantidadVecesQueEntroEnTrigger() //LevelFinal
    {
        // Each call adds one to the count that Update checks in the final level; steps of one keep
        // the exact comparisons there reachable.
        cantidadVecesQueEntro++;
    }
    
    /// <summary>
    /// Keeps exactly one prompt set visible: keyboard-tagged objects when InputManager reports no
    /// joystick, joystick-tagged ones otherwise. Running every frame lets the prompts follow a pad
    /// being plugged in or removed.
    /// </summary>
    private void EstadoJoystick()
    {
        if (!InputManager.Instance.joystickConectado) 
        {
            foreach (var o in tecladoTag)
            {
                if (o != null)
                {
                    o.SetActive(true);
                }
            }
            foreach (var c in joyTag)
            {
                if (c != null)
                {
                    c.SetActive(false);
                }
            }
        }
        else 
        {
            foreach (var c in joyTag)
            {
                if (c != null)
                {
                    c.SetActive(true);
                }
            }

            foreach (var o in tecladoTag)
            {
                if (o != null)
                {
                    o.SetActive(false);
                }
            }
        }
    }

    private InputDevice joystick;
    
    /// <summary>
    /// Writes 1 under whatever key is passed in.
    /// </summary>
    public void SetPlayerPrefsTrue(string nombrePlayerPrefs)  // lo utiliza el Trigger Cofre Memoria Hum
    {
        PlayerPrefs.SetInt(nombrePlayerPrefs, 1);
    }
}
