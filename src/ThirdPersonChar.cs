/*
 * Drives a player character each frame through a CharacterController: it reads movement input,
 * moves and turns the character relative to the camera, applies gravity and buffered jumps, and
 * picks walking, sprinting and sliding speeds from the collected wing count. Update runs the
 * ground check and the torii-teleport check first, then GetInputs and MovementManager, and only
 * then GetGroundSliding and MedidaSlope, so movement always uses slope data from the previous
 * frame. velocidadCorriendo is the shared target speed: VelocidadConAlas, the stamina routines,
 * Sprint and dodge write it, and MovementManager copies it into velocidadCaminando. Wing totals
 * and per-level memory counts persist through PlayerPrefs, and the three radar references are
 * paused, resumed or closed from here.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using TMPro;
using UnityEngine.VFX;

/// <summary>
/// Start fetches this required CharacterController into control, and every move in this class goes
/// through it.
/// </summary>
[RequireComponent(typeof(CharacterController))]

public class ThirdPersonChar : MonoBehaviour
{
    #region Variables Generales
    /// <summary>
    /// Speed factor actually passed to control.Move for horizontal motion; MovementManager
    /// overwrites it each frame with velocidadCorriendo while there is input, or with
    /// velocidadCaminandoAux when there is none.
    /// </summary>
    public float velocidadCaminando = 9f; 

    [SerializeField] private Transform camara;
    /// <summary>
    /// Added to velocity.y every frame; during long falls MovementManager swaps it for gravityAux /
    /// 12 and restores gravityAux near the ground.
    /// </summary>
    [SerializeField] private float gravity = -9.81f;
    /// <summary>
    /// Squared length of the stick input capped at 1, so input (0.6, 0.6) gives 0.72; the animator
    /// receives it on the next Update.
    /// </summary>
    public float speedPercent = 0f;
    /// <summary>
    /// When false, speedPercent is forced to 0 and MovementManager skips movement, jumping and
    /// gravity entirely, so the character also stops falling.
    /// </summary>
    public bool puedeCaminar = true;
    /// <summary>
    /// Radius of the ground CheckSphere; MovementManager sets it to 0.2 while rising and 0.4 while
    /// grounded.
    /// </summary>
    public float groundDistance = 0.1f;

    public List<Radar> radares = new List<Radar>();
    private float InputX;
    private float InputZ;
    private float Speed;
    /// <summary>
    /// Memory count for the current level, loaded in Awake and saved by sumarSimbolo under a
    /// per-level PlayerPrefs key.
    /// </summary>
    public int Simbolo;
    public float cargasEsferas;
    /// <summary>
    /// When this is 0 and puedeReal is false, Update starts ToriiTP; Update also raises negative
    /// values back to 0.
    /// </summary>
    public int cantidadEsferas = 0;
    public int cantidadAlasRecolectadas = 0;
    /// <summary>
    /// A slide can only start or continue while velocity.y is above this value.
    /// </summary>
    private float dodgeAux = -50f;
    /// <summary>
    /// Coyote window: fGroundRemember is refilled to this while grounded, so a buffered jump still
    /// fires for up to 0.2 s after leaving the ground.
    /// </summary>
    private float fGroundRememberTimer = 0.2f;
    /// <summary>
    /// Value fDodgeRemember is reset to when a slide ends; a slide starts once fDodgeRemember is at
    /// or below 1, so with the 0.2 default it starts on the first qualifying frame.
    /// </summary>
    [SerializeField] private float fDodgeRememberTimer = 0.2f;
    private float turnSmoothTime = 0.1f;
    /// <summary>
    /// Used in the steep-slope push: each axis gains (1 - normal.y) * normal axis * (6 -
    /// slideFriction).
    /// </summary>
    public float slideFriction = 0.3f;
    /// <summary>
    /// Multiplier for the downward snap applied while moving on slopes over 5 degrees; 10 when
    /// grounded, 1 while rising.
    /// </summary>
    [SerializeField] private float slopeForce = 0;
    public bool puedeCorrer = true;
    public bool puedeDescansar = true;
    [SerializeField] public float stamina = 10f;
    /// <summary>
    /// Camera animator that receives the idleCam and sprintCam bools.
    /// </summary>
    [SerializeField] public Animator CameraController;
    #endregion

    #region Variables de Derrape
    public CharacterController control;
    private Vector3 velocity;
    /// <summary>
    /// Target speed chosen by the speed routines; MovementManager copies it into velocidadCaminando
    /// while there is input.
    /// </summary>
    public float velocidadCorriendo = 0;
    /// <summary>
    /// Base speed; Start forces it to 5 without a backpack before copying it to velocidadMoswigAux,
    /// which the speed routines later restore it from.
    /// </summary>
    public float velocidadMoswig;
    /// <summary>
    /// Base sprint speed scaled by the wing factor, so a value of 20 with two wings (factor 1.4)
    /// gives 28.
    /// </summary>
    public float velocidadCorriendoAux;
    /// <summary>
    /// Speed used in astral mode when not sprinting, and always while airborne in astral mode.
    /// </summary>
    public float velocidadAstral = 15f;

    // Variables Recoger alas
    [SerializeField] float velocidadCaminandoAux;
    [SerializeField] float velocidadMoswigAux;
    /// <summary>
    /// Last wing count for which lighting and the stamina refill were applied; AnimarAlasMochila
    /// acts only when the real count is above it.
    /// </summary>
    float cantidadAlasRecolectadasAux;

    /// <summary>
    /// Jump impulse is sqrt(jumpHeight * -2 * gravity); with 1 and -9.81 that is about 4.43 upward.
    /// </summary>
    public float jumpHeight = 1f;
    /// <summary>
    /// Snapshot of jumpHeight from Start, restored whenever jumping is allowed.
    /// </summary>
    private float jumpHeightAux = 0;
    [SerializeField] private float gravityAux;
    
    public bool enAstral = false;
    public bool isGrounded;
    public bool isWalking;
    /// <summary>
    /// True when the last height change measured by MedidaSlope was downward.
    /// </summary>
    private bool bajando = false;
    /// <summary>
    /// Minimum time in seconds a slide lasts before dodgeOff may end it.
    /// </summary>
    [SerializeField] private float tiempoMinimoDerrape = 0.3f;
    public Animator anim;
    public Animator shine_anim;
    public Transform groundCheck;
    public LayerMask groundMask;
    #endregion

    /// <summary>
    /// Length of the downward ray from one unit above the character to the ground, or Infinity when
    /// nothing is hit; it drives the fall animation and the gravity change.
    /// </summary>
    private float DistanceToFace = 0;
    /// <summary>
    /// Smoothed surface tilt in degrees; a raw value of -90 means flat ground.
    /// </summary>
    private float SlopeAngle = 0;
    /// <summary>
    /// Holds the height recorded at the last change, compared against the current height each
    /// frame.
    /// </summary>
    private float decreasingSlope = 0; // Variable para medir slopes (decreciente)
    /// <summary>
    /// Downhill vector in the ground plane, computed after the angle, so the angle always comes
    /// from the previous frame's vector.
    /// </summary>
    private Vector3 DirectionSlope; // Direcc de las colisiones
    private Vector3 HitFacePosition;
    private Vector3 HitFaceNormal;

    public GameObject[] alasMochila;
    [Space(5)]
    [Header("Effectos Especiales")]
    [SerializeField]
    private VisualEffect polvoDerrapando;

    [SerializeField]
    private VisualEffect polvoCorriendo;
    public VisualEffect trailEffect;
    public VisualEffect humParticles;
    /// <summary>
    /// Jump buffer: Saltar fills it, each frame subtracts deltaTime, and the jump fires while both
    /// this and fGroundRemember are positive.
    /// </summary>
    [SerializeField] private float fJumpPressedRemember = 0;
    public float fJumpPressedRememberTime = 0.2f;

    [SerializeField] GameObject dodgeEffect;
    private float fGroundRemember = 0;

    [SerializeField] private float fDodgeRemember = 0;
    bool spawnDust = false;

    [SerializeField] AudioSource derrapandoSFX;

    public bool eliminarSumus = false;

    public bool activarMoswigSpot = false;

    /// <summary>
    /// Last ground hit from GetGroundSliding; dust effects only play when its collider is tagged
    /// Terrain.
    /// </summary>
    public RaycastHit HitRay;

    [SerializeField] private GameObject damageParticles;
    public bool recargando;
    [Space(5)]
    [Header("Radares")]
    public Radar rad_actual = null;
    public EsferaRadar rad_rojo = null;
    public Radar rad_azul = null;
    public Mochila mochi = null;
    /// <summary>
    /// Velocity state that SmoothDampAngle carries between frames; resetting it would make turning
    /// jump.
    /// </summary>
    private float turnSmoothVelocity = 0;
    public Vector3 ultimoMoswigSpot;
    public ActivarPuzzle actualMoswigSpot;
    public Vector3 activoSpotTransform;
    public bool activoSpot;
    private bool invertirControles = false;
    /// <summary>
    /// Last contact normal from OnControllerColliderHit, used for the steep-slope push.
    /// </summary>
    private Vector3 hitNormal;
    private bool dodging = false;
    private bool corriendoCoroutine = false;
    private Vector3 m_Input;
    public bool cayendoConMos;
    [SerializeField] private float fcorrerRemember;
    public bool isTalking = false;
    Vector3 moveDir;
    public float tiempoDeParry = 0.5f;
    /// <summary>
    /// Number of recent slope readings averaged by GetSmoothedSlopeAngle.
    /// </summary>
    private int smoothingSamples = 5;
    Queue<float> slopeAngles = new Queue<float>();
    public bool enHumEspecial;
    public bool noHumEspecial;
    private LevelManager levelManager;
    public GameObject esferaInstantiated;

    public bool boosteado;
    public float cantidadBoost = 0;
    public bool corriendo;

    /// <summary>
    /// While false, losing both radars or reaching zero spheres sends the character to the last
    /// torii; ToriiTP and SalirAstralSinExplotar set it true.
    /// </summary>
    public bool puedeReal;
    /// <summary>
    /// Teleport target for ToriiTP, initialised from primerTorii in Start.
    /// </summary>
    public Transform ultimoTorii;
    [SerializeField] private Transform primerTorii;
    [SerializeField] private GameObject cuerpoIpa;
    [SerializeField] private VisualEffect VFXTP2;


    public bool dashing = false;

    [SerializeField] private Light luzIpaTP;
    public bool exploto;
    private InputManager inputManager;
    float corrio = 0;
    public bool prisma;
    //stamina
    public float staminaActual;
    public int maxStamina;
    public bool playerTimelinePlaying = false;
    private Vector3 lastPosition;

    //componentes
    ControlDisable controlDisable;
    Animator alaAnim00;
    Animator alaAnim01;
    Animator alaAnim02;
    Animator alaAnim03;
    /// <summary>
    /// Start sets these to 40 and 20 when GameStyle is 1, otherwise 20 and 10.
    /// </summary>
    public float staminaCoolDownConAlas = 20f;
    public float staminaCoolDownSinAlas = 10f;
    public GameObject UIPantalla;
    Transform cameraTransform;

    PlayerInput playerInput;

    public CinemachineFreeLook ThirdPersonCam;

    //////// INDICE Y MA2 ///////////
    public bool puedeAstral = false;
    public GameObject seguirEnemigos;
    public bool escondido = false;
    [HideInInspector] public recargaRojo recarga;
    public bool tieneCubo = false;
    [HideInInspector] public bool enAgua = false;

    public int cantidadFragmentosTotal = 0;

    /// <summary>
    /// Handle of the running ToriiTP; Update starts a new one only while this is null, and ToriiTP
    /// clears it when finished.
    /// </summary>
    private Coroutine coroutineToriiTP;    
    
    //////// INDICE Y MA2 ///////////
    public bool apagaron;
    public bool descansando;
    private bool staminaLlegoMax = false;
    public bool staminaLlegoMin = false;

 
    [SerializeField] bool sinMoswig;

    public GameObject cubo;
    public Cubo cuboActual;

    private float smashingTimer;
    private bool moveSmashing;


    public static readonly string SPAWN_RATE_NAME = "spawn rate";

    /// <summary>
    /// Flips playerTimelinePlaying on each call, so calls must come in start and stop pairs; in the
    /// listed levels the screen UI is hidden while a timeline plays.
    /// </summary>
    public void TimelinePlaying()
    {
        playerTimelinePlaying = !playerTimelinePlaying;
        if(levelManager.Nivel0 || levelManager.Nivel1 || levelManager.Nivel2 || levelManager.Nivel3 || levelManager.Nivel5)
        {
            UIPantalla.SetActive(!playerTimelinePlaying);
        }
    }

    /// <summary>
    /// Caches the camera, animator and level manager, loads the saved memory count, and caches the
    /// four wing animators, so alasMochila needs at least four entries or the indexing throws.
    /// </summary>
    private void Awake() 
    {

        cameraTransform = Camera.main.transform;

        shine_anim = GetComponent<Animator>();
        levelManager = FindObjectOfType<LevelManager>();
        //Si es el primer nivel sacamos el ultimo guardado de la cant de memorias nivel1
        if (levelManager.Nivel1)
        {
            Simbolo = PlayerPrefs.GetInt("CantidadMemoriasRecolectadasNivel1");
        }
        //Si es el nivel del desierto sacamos el ultimo guardado de la cant de memorias nivel desierto
        if (levelManager.Nivel3)
        {
            Simbolo = PlayerPrefs.GetInt("CantidadMemoriasRecolectadasDesierto");
        }
        //Si es el nivel de el bosque sacamos el ultimo guardado de la cant de memorias nivel bosque
        if (levelManager.Nivel5)
        {
            Simbolo = PlayerPrefs.GetInt("CantidadMemoriasRecolectadasBosque");
        }

        controlDisable = GetComponent<ControlDisable>();

        // The cached animators are used by PrenderAlas and AnimarAlasMochila; ApagarAla looks them
        // up again instead.
        alaAnim00 = alasMochila[0].GetComponent<Animator>();
        alaAnim01 = alasMochila[1].GetComponent<Animator>();
        alaAnim02 = alasMochila[2].GetComponent<Animator>();
        alaAnim03 = alasMochila[3].GetComponent<Animator>();

       
    }
    
    /// <summary>
    /// Sets cooldowns, restores the saved wing count and speeds, fills stamina, and takes the
    /// snapshots that later restores rely on, so these Aux values must be taken before anything
    /// changes the originals.
    /// </summary>
    private void Start()
    {
        //tiempo de stamina sin mos
        if (PlayerPrefs.GetInt("GameStyle") == 1)
        {
            staminaCoolDownConAlas = 40f;
            staminaCoolDownSinAlas = 20f;
        }
        else
        {
            staminaCoolDownConAlas = 20f;
            staminaCoolDownSinAlas = 10f;
        }
        
        // Hidden first, then ChequearUIPantalla shows it again only in levels 0, 1, 2, 3 and 5.
        UIPantalla.SetActive(false);
        ChequearUIPantalla();


        //Mantiene la cantidad de alas del nivel anterior
        cantidadAlasRecolectadas = PlayerPrefs.GetInt("AlasGlobal");
        //----------------------------------------------
        
        playerInput = GetComponent<PlayerInput>();

        //Chequea la velocidad del pj con la cant de alas recolectadas
        //en el nivel anterior
        VelocidadConAlas();
        // With start true no bell plays; cantidadAlasRecolectadasAux is still 0 here, so any saved
        // wing count lets the first block run, which also refills stamina.
        AnimarAlasMochila(true);

        //Rellena la barra stamina al iniciar el nivel
        RegenStamina();

        if(primerTorii != null)
        {
            ultimoTorii = primerTorii.transform;
        }
        tiempoDeParry = 0.5f;
        puedeAstral = true;
        cantidadAlasRecolectadasAux = cantidadAlasRecolectadas;
        control = GetComponent<CharacterController>();

        //Setea la configuracion del mouse de acuerdo con lo que viene del menu.
        if(PlayerPrefs.GetInt("CursorLockValue") == 0)
        {
            Cursor.lockState = CursorLockMode.Locked;
        }

        Cursor.visible = false; 
        // SlopeAngle is still 0 here, so the first MedidaSlope compares the height against 0.
        decreasingSlope = SlopeAngle;
        jumpHeightAux = jumpHeight;
        gravityAux = gravity;
        // Without a backpack the base speed becomes 5 before the snapshot below, so later restores
        // also use 5.
        if(!mochi.mochi )
        {
            velocidadMoswig = 5;
        }
        velocidadMoswigAux = velocidadMoswig;
        velocidadCaminandoAux = velocidadCaminando;

        seguirEnemigos.transform.localScale = new Vector3(1,1,1);
        seguirEnemigos.SetActive(false);
    }

    //Chequeama la UI Pantalla para mostrar la cargada
    public void ChequearUIPantalla()
    {
        // Each listed level flag shows the screen UI; any other level leaves it hidden as Start
        // set it.
        if (levelManager.Nivel0)
        {
            ActivarUIPantallaInstantaneamente();
        }
        if (levelManager.Nivel1)
        {
            ActivarUIPantallaInstantaneamente();
        }
        if (levelManager.Nivel2)
        {
            ActivarUIPantallaInstantaneamente();
        }
        if (levelManager.Nivel3)
        {
            ActivarUIPantallaInstantaneamente();
        }
        if (levelManager.Nivel5)
        {               
            ActivarUIPantallaInstantaneamente();
        }
    }

    //Activa la UI Pantalla al inicio del nivel
    public void ActivarUIPantallaInstantaneamente()
    {
        UIPantalla.SetActive(true);
    }

    //esta pija se activa si te cae MO y el RED no esta, te hace tp
    public IEnumerator ToriiTP(){
        exploto = true;
        controlDisable.DesactivarControl();
        VFXTP2.Play();
        cuerpoIpa.SetActive(false);
        AudioManager.instance.Play("explosionEsferaSFX");
        yield return new WaitForSeconds(1f);
        // Placed one unit below the torii's position.
        transform.position = new Vector3(ultimoTorii.position.x, ultimoTorii.position.y - 1f, ultimoTorii.position.z);
        transform.rotation = ultimoTorii.transform.rotation;

        yield return new WaitForSeconds(1.5f);
       
        cuerpoIpa.SetActive(true);
        
        if (prisma)
        {
            mochi.anim.SetLayerWeight(1, 1);
            shine_anim.SetLayerWeight(1, 1);
        }
        controlDisable.ActivarControl();
        // Clearing the handle is what lets Update start another teleport later.
        coroutineToriiTP = null;
    }

    private void Update()
    {
        // Clamped and sent before being recomputed below, so the animator always sees the previous
        // frame's value.
        speedPercent = Mathf.Clamp(speedPercent, 0, 1);
        anim.SetFloat("speedPercent", speedPercent);

        if(puedeCaminar)
        {
            speedPercent = new Vector2(InputX, InputZ).sqrMagnitude;
            if (speedPercent > 1)
            {
                speedPercent = 1;
            }
        }
        else
        {
            speedPercent = 0;
        }

        // The sphere sits at groundCheck, and its radius changes with jump state in
        // MovementManager.
        isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);

        // Holds a constant small downward speed while grounded instead of letting it build up, so
        // walking off a ledge starts falling from -2.
        if (isGrounded && velocity.y < 0) {
            velocity.y = -2f;
        }

        if (isGrounded)
        {
            anim.SetBool("fall", false);
        }

        // Since && binds tighter than ||, both halves require puedeReal to be false: no red and no
        // blue radar, or zero spheres. Setting puedeReal true right away stops it from firing
        // again next frame.
        if ( ((!puedeReal && rad_rojo == null) && rad_azul == null) || cantidadEsferas == 0 && !puedeReal)
        {
            if(coroutineToriiTP == null){
                coroutineToriiTP = StartCoroutine(ToriiTP());
                puedeReal = true;
            }
        }

        if (cantidadEsferas < 0)
        {
            cantidadEsferas = 0;
        }

        // While a red radar exists, the backpack-fall state and dash animation are cancelled every
        // frame.
        if (rad_rojo != null)
        {
            cayendoConMos = false;
            shine_anim.SetBool("dash", false);
        }



        GetInputs(); // Obtener Axis y True/False de Botones
        MovementManager(); // Manejar Fisicas del PJ

        // Measured after moving, so the next MovementManager call uses these values.
        GetGroundSliding();
        MedidaSlope();
        AnimarAlasMochila(false);
        // The stagger starts on a slope over 11 degrees while descending and walking, and is
        // cleared only once grounded with velocidadCorriendo at 25 or less.
        if (SlopeAngle > 11 && bajando && isWalking)
        {
            anim.SetBool("tambaleanding", true);
        }
        else if (velocidadCorriendo <= 25 && isGrounded)
        {
            anim.SetBool("tambaleanding", false);
        }

        //Activa y desactiva bools de estado
        if (!enAstral)
        {
            if (!isWalking && !descansando)
            {
                anim.SetBool("sprinting", false);
                CameraController.SetBool("idleCam", true);
            }
            else
            {
                CameraController.SetBool("idleCam", false);

                VelocidadConAlas();
            }
        }
        else if (enAstral)
        {
            cayendoConMos = false;

            if (isGrounded)
            {
                if (isWalking)
                {
                    if (InputManager.Instance.PlayerCorriendo() && puedeCorrer)
                    {
                        Sprint();
                    }
                    else
                    {
                        corriendo = false;
                        if (!dodging)
                        {
                            velocidadCorriendo = velocidadAstral;
                        }

                        anim.SetBool("sprinting", false);
                    }
                }
                anim.SetBool("mochiFast", false);
            }
            else
            {
                velocidadCorriendo = velocidadAstral;
            }

            if (!isWalking)
            {
                anim.SetBool("sprinting", false);
            }
        }

    }

    //que te de la stamina solo si paso X tiempo
    #region CorrerEsperarParaDarLaStamina
    private IEnumerator ResetCorrio(float corrioCooldown){
        yield return new WaitForSeconds(corrioCooldown);
        corrio = Time.time;
    }

    #endregion

    #region Correr

    public void RegenStamina()
    {
        staminaActual = maxStamina;
    }

    //Regular stamina cuando no se sostiene el boton para correr
    private void CaminarLento()
    {
        velocidadMoswig = velocidadMoswigAux;
        velocidadCorriendo = velocidadMoswig;
        CameraController.SetBool("sprintCam", false);
        anim.SetBool("sprinting", false);
        polvoCorriendo.Stop();
    }
    #endregion

    #region Correr con / sin alas + Mochila
    //Regular la velocidad del pj de acuerdo con el estado de las alas y la mochila
    private void VelocidadConAlas()
    {
        if (!dodging)
        {
            velocidadMoswig = velocidadMoswigAux;
            velocidadCorriendo = velocidadMoswig;
        }

        switch (cantidadAlasRecolectadas)
        {
            //Cuando no tenemos alas NI mochila
            case 0:
                if (!sinMoswig)
                {
                    anim.SetBool("mochi", true);
                }
                StaminaSinAlas(0.9f);
                break;

            //estado del pj con 1 ala
            case 1:
                maxStamina = 125;
                StaminaConAlas(1.2f);                
                break;

            //estado del pj con 2 alas
            case 2:
                maxStamina = 250;
                StaminaConAlas(1.4f);
                break;
            //estado del pj con 3 alas
            case 3:
                maxStamina = 375;
                StaminaConAlas(1.6f);
                break;

            //estado del pj con 4 alas
            case 4:
                maxStamina = 500;
                StaminaConAlas(1.8f);
                break;
        }
    }

    //Stamina sin alas NI mochila
    private void StaminaSinAlas(float velocidad)
    {
        if (!isTalking)
        {
            if (!dodging)
            {
                if (InputManager.Instance.PlayerCorriendo())
                {
                    if (puedeCorrer)
                    {
                        corriendo = true;
                        anim.SetBool("sprinting", true);
                        anim.SetBool("mochi", false);
                        velocidadCorriendo = velocidadCorriendoAux * velocidad;
                    }
                }
                else
                {
                    CaminarLento();
                }
            }
        }
    }

    //Stamina de estado del pj de acuerdo con las alas
    private void StaminaConAlas(float velocidad)
    {
        //Si termina la stamina no correr
        if (staminaActual <= 0  || isTalking || !puedeCorrer)
        {
            return;
        }
        if (!dodging)
        {
            if (InputManager.Instance.PlayerCorriendo())
            {
                corriendo = true;
                anim.SetBool("sprinting", true);
                CameraController.SetBool("sprintCam", true);
                // Running dust only plays on ground tagged Terrain while the controller reports
                // grounded.
                if (HitRay.collider != null && HitRay.collider.tag == "Terrain" && control.isGrounded)
                {
                    if (polvoCorriendo != null)
                        polvoCorriendo.Play();
                }
                anim.SetBool("mochi", false);
                velocidadCorriendo = velocidadCorriendoAux * velocidad;
            }
            else
            {
                CameraController.SetBool("sprintCam", false);
                if (!isTalking)
                {
                    velocidadMoswig = velocidadMoswigAux;
                    // Walking with wings runs at twice the base speed, so a base of 5 gives 10.
                    velocidadCorriendo = velocidadMoswig*2;
                    anim.SetBool("mochi", false);
                    anim.SetBool("sprinting", false);
                }
                else
                {
                    CaminarLento();
                    anim.SetBool("mochi", true);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Lights wing i once stamina reaches 125 * (i + 1), limited to the collected count; with 3
    /// wings and 260 stamina, wings 0 and 1 light. It never turns a wing off.
    /// </summary>
    public void PrenderAlas()
    {
        switch (cantidadAlasRecolectadas)
        {           
            case 1:
                if (staminaActual >= 125)
                {
                    alaAnim00.SetBool("shine", true);
                }
                break;
                
            case 2:
                if (staminaActual >= 125)
                {
                    alaAnim00.SetBool("shine", true);
                }
                if (staminaActual >= 250)
                {
                    alaAnim01.SetBool("shine", true);                    
                }
                break;

            case 3:
                if (staminaActual >= 125)
                {
                    alaAnim00.SetBool("shine", true);
                }
                if (staminaActual >= 250)
                {
                    alaAnim01.SetBool("shine", true);
                }
                if (staminaActual >= 375)
                {
                    alaAnim02.SetBool("shine", true);
                }
                break;

            case 4:
                if (staminaActual >= 125)
                {
                    alaAnim00.SetBool("shine", true);
                }
                if (staminaActual >= 250)
                {
                    alaAnim01.SetBool("shine", true);
                }
                if (staminaActual >= 375)
                {
                    alaAnim02.SetBool("shine", true);
                }
                if (staminaActual >= 500)
                {
                    alaAnim03.SetBool("shine", true);
                }
                break;
        }
    }
    /// <summary>
    /// Turns the wing's shine off and fires the flicker trigger while stamina is below the
    /// threshold, each time it is called.
    /// </summary>
    private void ApagarAla(int numeroAla, int tiempoAla)
    {
        if (staminaActual < tiempoAla)
        {
            alasMochila[numeroAla].GetComponent<Animator>().SetBool("shine", false);
            alasMochila[numeroAla].GetComponent<Animator>().SetTrigger("titileo");
        }
    }
    
    /// <summary>
    /// Each off-threshold sits 100 below the matching on-threshold in PrenderAlas (125 to 25, 250
    /// to 150), so stamina between them leaves a wing's state unchanged.
    /// </summary>
    private void ControlAlas()
    {
        switch (cantidadAlasRecolectadas)
        {
            case 1:
                ApagarAla(0, 25);
                break;

            case 2:
                ApagarAla(0, 25);
                ApagarAla(1, 150);
                break;

            case 3:
                ApagarAla(0, 25);
                ApagarAla(1, 150);
                ApagarAla(2, 275);
                break;

            case 4:
                ApagarAla(0, 25);
                ApagarAla(1, 150);
                ApagarAla(2, 275);
                ApagarAla(3, 400);
                break;
        }
    }


    //Para efecto (spaguetti) de cambio a modo HUM
    public void HumRojo()
    {
        StartCoroutine(SalirAstral());
        StartCoroutine(HumRojoCoroutine());
    }
   
   
    /// <summary>
    /// prisma is set immediately; ToriiTP checks it to reapply the layer weights after a teleport.
    /// </summary>
    private IEnumerator HumRojoCoroutine()
    {
        prisma = true;
        yield return new WaitForSeconds(.5f);
        humParticles.Play();

        //anim layer onda red
        mochi.anim.SetLayerWeight(1, 1);
        shine_anim.SetLayerWeight(1, 1);
        
    }

    /// <summary>
    /// Zeroing cantidadEsferas while puedeReal is false makes the next Update start ToriiTP;
    /// control returns after 0.3 s.
    /// </summary>
    public IEnumerator SalirAstral()
    {
        if (rad_rojo != null)
        {
            rad_rojo.GetComponent<AgarrarCubos>().OcultarUIListaCubos();
        }
        controlDisable.DesactivarControl();
        cantidadEsferas = 0;

        yield return new WaitForSeconds(.3f);
        controlDisable.ActivarControl();

    }
    public void SalirDelAstral()
    {
        StartCoroutine(SalirAstral());
    }

    /// <summary>
    /// puedeReal is set before anything else so Update's teleport check cannot fire; the radar list
    /// ends empty either way.
    /// </summary>
    public void SalirAstralSinExplotar()
    {
        if(rad_rojo != null || rad_azul != null)
        {
            puedeReal = true;
            if(enAstral)
            {
                if(rad_rojo != null)
                {
                    StartCoroutine(rad_rojo.salirModoAstral(true));
                }
                if(rad_azul != null)
                {
                    rad_azul.velocidadCierre = rad_azul.velocidadCierreExit;
                }

            }  
        }

        for(int i = 0; i<radares.Count; i++)
        {
            radares.Clear();
        }
    }

    #region Movimiento de PJ
    /// <summary>
    /// Stores the height only when it changes, and equal heights keep bajando as it was; dropping
    /// from 10 to 9.8 sets bajando true and stores 9.8.
    /// </summary>
    private void MedidaSlope()
    {
        if (transform.position.y < decreasingSlope)
        {
            bajando = true;
            decreasingSlope = transform.position.y;
        }
        else if (transform.position.y > decreasingSlope)
        {
            bajando = false;
            decreasingSlope = transform.position.y;
        }
    }
    private void GetInputs() // Obtener inputs del PJ
    {
        var _input = InputManager.Instance.GetPlayerMovement();

        InputX = _input.x;
        InputZ = _input.y;
    }

    /// <summary>
    /// Handles the wall check, fall gravity, slope snap, rotation, horizontal and vertical moves,
    /// jump timers and sliding, in that order; horizontal movement uses velocidadCaminando before
    /// it is reassigned further down.
    /// </summary>
    private void MovementManager()
    {
        Vector3 down = transform.TransformDirection(Vector3.down);
        Vector3 forward = transform.forward;
        // Hits every layer except layer 14.
        int layerMask = ~(1 << 14);

        // A hit within 1 unit ahead at head height sets velocidadCaminando to 0, which blocks this
        // frame's horizontal move; because speedPercent is also 0, the else branch below restores
        // velocidadCaminandoAux afterwards.
        if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y + 5, transform.position.z), forward, out RaycastHit hitt, 1f, layerMask) && isGrounded && isWalking)
        {
            Debug.Log("Did Hit");
            speedPercent = 0;
            velocidadCaminando = 0;
        }

        // Modificamos la gravedad si el pj esta cayendo de un borde
        if (!isGrounded)
        {
            if (velocity.y < -2f && DistanceToFace > 3.5f)
            {
                anim.SetBool("fall", true);
            }

            // Beyond 25 units up and falling faster than 30, gravity drops to a twelfth, so -9.81
            // becomes about -0.82; it stays there until the ground is both under 25 units and
            // within the 5-unit ray.
            if (DistanceToFace > 25 && velocity.y < -30f)
            {
                gravity = gravityAux /12;
                anim.SetBool("fall", true);
            }
            if (DistanceToFace < 25 && Physics.Raycast(transform.position, down, 5f))
            {
                gravity = gravityAux;
            }
            
        }

        // Esto era para que player no salga despedido. Problema grande xDDDDDDDD
        // Lo puse para que no momatice al llegar al final de una rampa
        if (InputZ != 0 || InputX != 0)
        {
            // The value -90 comes from flat ground; with height 2 and slopeForce 10 this pushes
            // down 10 units per second.
            if (SlopeAngle != -90 && SlopeAngle > 5)
            {
                control.Move(Vector3.down * control.height / 2 * slopeForce * Time.deltaTime); // Esta siendo afectado x Cam
            }
        }

        if (puedeCaminar)
        {
            //El segundo parametro es para que salte sin mochi
            if(!mochi.mochi && !enAstral)
                jumpHeight = 0;
            else
                jumpHeight = jumpHeightAux;


            if (mochi.mochi || enAstral)
            {
                
                anim.SetBool("mochi", false);
                if (mochi.mochi)
                {
                    jumpHeight = jumpHeightAux;      
                }

            }

            var _inputv2 = InputManager.Instance.GetPlayerMovement();
            Vector3 _inputv3 = new Vector3(_inputv2.x, 0, _inputv2.y);
            // The stick is mapped onto the camera's axes and y is dropped afterwards so motion
            // stays horizontal; the vector is not renormalised.
            _inputv3 = (cameraTransform.forward * _inputv3.z + cameraTransform.right * _inputv3.x);
            _inputv3.y = 0;

            //Si apreta input rota al pj al mismo lado
            if (_inputv2 != Vector2.zero)
            {
                // Stick direction plus camera yaw: input (1, 0) with the camera at 30 degrees
                // gives 120 degrees.
                float TargetAngle = Mathf.Atan2(_inputv2.x, _inputv2.y) * Mathf.Rad2Deg + camara.eulerAngles.y;
                float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, TargetAngle, ref turnSmoothVelocity, turnSmoothTime);
                transform.rotation = Quaternion.Euler(0, angle, 0);

                moveDir = Quaternion.Euler(0, TargetAngle, 0) * Vector3.forward;  
                control.Move(_inputv3 * Time.deltaTime * velocidadCaminando);

                // On a normal with y 0.7 and x 0.7 and friction 0.3, moveDir.x grows by 0.3 * 0.7
                // * 5.7, about 1.2.
                if (SlopeAngle > 40)
                {
                    //Ir para abajo
                    anim.SetBool("tambaleanding", true);
                    moveDir.x += (1f - hitNormal.y) * hitNormal.x * (6f - slideFriction);
                    moveDir.z += (1f - hitNormal.y) * hitNormal.z * (6f- slideFriction);
                }
            }
           
            //Chequear si se esta moviendo o no
            isWalking = InputX > 0 || InputZ > 0 || InputX < 0 || InputZ < 0;
            //Genera una super locura para que al apretar el input corra sin las alas
            if (speedPercent > 0)
            {
                velocidadCaminando = velocidadCorriendo;
                if (lastPosition != gameObject.transform.position)
                {
                    anim.SetBool("running", true);
                }
                else
                {
                    anim.SetBool("running", false);
                }
                anim.SetBool("dancing", false);
                //Mira nuevo
                lastPosition = gameObject.transform.position;
            }
            else
            {
                velocidadCaminando = velocidadCaminandoAux;
                anim.SetBool("running", false);
            }

            fGroundRemember -= Time.deltaTime;
            fJumpPressedRemember -= Time.deltaTime;
            fcorrerRemember -= Time.deltaTime;

            //Salto 
            if (InputManager.Instance.PlayerSalto() && isGrounded)
            {
                Saltar();
            }

            //Salto mucho
            if (fJumpPressedRemember > 0 && fGroundRemember > 0)
            {
                fJumpPressedRemember = 0f;
                fGroundRemember = 0f;
                velocity.y = Mathf.Sqrt(jumpHeight * -2f * gravity);
            }


            //Animacion de SALTAR
            if (velocity.y > -2)
            {
                anim.SetBool("jumping", true);
                groundDistance = 0.2f;
                control.stepOffset = 0;
                slopeForce = 1f;
            }

            // Grounded values override the airborne ones above and refill the coyote timer.
            if (isGrounded)
            {
                slopeForce = 10f;
                groundDistance = 0.4f;
                control.stepOffset = 1;
                anim.SetBool("jumping", false);
                fGroundRemember = fGroundRememberTimer;
            }

            // Only the y part of velocity is written in this class, so this move is purely
            // vertical.
            velocity.y += gravity * Time.deltaTime;
            control.Move(velocity * Time.deltaTime);

            if (InputManager.Instance.PlayerCorriendo() && isWalking && velocity.y > dodgeAux)
            {
                // The slide needs a drop since the last recorded height, a downhill direction, the
                // coyote window, more than 10 degrees of slope, ground contact, and the character
                // neither talking nor hidden.
                if (transform.position.y < decreasingSlope && DirectionSlope.y <= 0 && fGroundRemember > 0 && SlopeAngle > 10 && isGrounded && !isTalking && !escondido)
                {
                    fDodgeRemember -= Time.deltaTime;
                    if(fDodgeRemember <= 1 && !dodging)
                    {
                        dodge(40f);
                        dodgeStartTime = Time.time;
                    }
                }
                else
                {
                    // A slide is never cut before tiempoMinimoDerrape seconds have passed since it
                    // started.
                    if (Time.time - dodgeStartTime > tiempoMinimoDerrape)
                    {
                        fDodgeRemember = fDodgeRememberTimer;
                        dodgeOff();
                    }
                }
            }
            else
            {
                if (Time.time - dodgeStartTime > tiempoMinimoDerrape)
                {
                    CameraController.SetBool("sprintCam", false);
                    dodgeOff();
                }
            }
            
        }
    }

    //Dodge = derrapar
    private float dodgeStartTime;
    /// <summary>
    /// Does nothing while talking or resting; sets the slide speed and plays dust and sound only on
    /// Terrain-tagged ground, without restarting a sound already playing.
    /// </summary>
    private void dodge(float dodgeVel)
    {
        if (!isTalking && !descansando)
        {
            dodging = true;
            velocidadCorriendo = dodgeVel; // Esto es otra vel para el dodge. Restarle a la velCorriendo para que llegue
            anim.SetBool("dodge", true);
            dodgeEffect.SetActive(true);
            if (polvoDerrapando != null && HitRay.collider != null && HitRay.collider.tag == "Terrain" && isGrounded)
            {
                polvoDerrapando.Play();
                if(!derrapandoSFX.isPlaying)
                {
                    derrapandoSFX.Play();
                }
            }
        }
    }

    /// <summary>
    /// Called every frame a slide is not active, so each step can run repeatedly; the shine stays
    /// on in astral mode or while falling.
    /// </summary>
    public void dodgeOff()
    {
        if (!enAstral && !anim.GetBool("fall"))
        {
            shine_anim.SetBool("shine", false);
        }
        dodging = false;
        anim.SetBool("dodge", false);
        dodgeEffect.SetActive(false);
        if (polvoDerrapando != null)
        {
            polvoDerrapando.Stop();
            derrapandoSFX.Stop();
        }
    }


    /// <summary>
    /// Moving average over the last five readings: 10, 20 and 30 give 20. The queue is never empty
    /// here because a value is added first.
    /// </summary>
    private float GetSmoothedSlopeAngle(float currentAngle)
    {
        slopeAngles.Enqueue(currentAngle);

        if (slopeAngles.Count > smoothingSamples)
        {
            slopeAngles.Dequeue();
        }

        float sum = 0f;
        foreach (float angle in slopeAngles)
        {
            sum += angle;
        }

        return sum / slopeAngles.Count;
    }
    /// <summary>
    /// Casts straight down from one unit above the character, ignoring the SlopeDetector layer. For
    /// a surface tilted t degrees, the downhill vector makes 90 + t degrees with up, so the raw
    /// angle is t; on flat ground the vector is zero, Vector3.Angle returns 0, and the raw value is
    /// -90.
    /// </summary>
    private void GetGroundSliding()
    {
        // Por alguna razon si el pj esta trabado en los limites va 2Gs para
        // abajo la cam tiene los controles invertidos
        Vector3 pos = transform.position + Vector3.up;
        Vector3 dir = -Vector3.up;
        SlopeAngle = 0;

        if (Physics.Raycast(pos, dir, out HitRay, Mathf.Infinity, ~(1 << LayerMask.NameToLayer("SlopeDetector"))))
        {
            DistanceToFace = HitRay.distance;
            Debug.DrawLine(pos, pos + ((dir * HitRay.distance)), Color.green);

            HitFacePosition = HitRay.point;
            HitFaceNormal = HitRay.normal;
            dir = -HitRay.normal; // Direccion de Las Colisiones opuesto al rayo

            SlopeAngle = Vector3.Angle(Vector3.up, DirectionSlope.normalized) - 90; // Angulo de la direccion de la rampa menos el angulo de las colisiones. 90 fijo, creo.

            SlopeAngle = GetSmoothedSlopeAngle(SlopeAngle);
            // Angulo Entre las dos direcciones.
            DirectionSlope = Vector3.Cross(HitFaceNormal, Vector3.Cross(HitFaceNormal, Vector3.up));
            DirectionSlope.Normalize();
            if (SlopeAngle >= 90)
            {
                SlopeAngle = 0;
            }

        }
        else
        {
            // With no ground hit, SlopeAngle stays 0 and the smoothing queue is left unchanged.
            DistanceToFace = Mathf.Infinity;
            DirectionSlope = Vector3.zero;
        }
    }

    /// <summary>
    /// When the wing count has risen above the last applied count, each block refreshes speeds,
    /// refills stamina and lights a wing, and each block that runs sets the applied count; it waits
    /// while in astral mode or falling with the backpack.
    /// </summary>
    private void AnimarAlasMochila(bool start)
    {
        if (alasMochila.Length != 0 && !enAstral)
        {
            if (cantidadAlasRecolectadas >= 1 && !cayendoConMos && cantidadAlasRecolectadasAux < cantidadAlasRecolectadas)
            {
                VelocidadConAlas();
                RegenStamina();
                alaAnim00.SetBool("shine", true);
                if (!start)
                    AudioManager.instance.PlayConDelay("alasbell", 2);
                cantidadAlasRecolectadasAux = cantidadAlasRecolectadas;
            }

            if (cantidadAlasRecolectadas >= 2 && !cayendoConMos && cantidadAlasRecolectadasAux < cantidadAlasRecolectadas)
            {
                VelocidadConAlas();
                RegenStamina();
                alaAnim01.SetBool("shine", true);
                if (!start)
                    AudioManager.instance.PlayConDelay("alasbell", 2);
                cantidadAlasRecolectadasAux = cantidadAlasRecolectadas;
            }

            if (cantidadAlasRecolectadas >= 3 && !cayendoConMos && cantidadAlasRecolectadasAux < cantidadAlasRecolectadas)
            {
                VelocidadConAlas();
                RegenStamina();
                alaAnim02.SetBool("shine", true);
                if (!start)
                    AudioManager.instance.PlayConDelay("alasbell", 2);
                cantidadAlasRecolectadasAux = cantidadAlasRecolectadas;
            }

            if (cantidadAlasRecolectadas >= 4 && !cayendoConMos && cantidadAlasRecolectadasAux < cantidadAlasRecolectadas)
            {
                VelocidadConAlas();
                RegenStamina();
                alaAnim03.SetBool("shine", true);
                if (!start)
                    AudioManager.instance.PlayConDelay("alasbell", 2);
                cantidadAlasRecolectadasAux = cantidadAlasRecolectadas;
            }

        }
    }

    #endregion

    #region TriggerEvents
    /// <summary>
    /// Only colliders tagged Enemy spawn particles, two units above the character.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Enemy"))
        {
            if (damageParticles != null)
            {
                Instantiate(damageParticles, new Vector3(transform.position.x, transform.position.y + 2, transform.position.z), Quaternion.identity);
            }
            else
            {
                print("Faltan agregar las -damageParticules-");
            }
        }
    }
    #endregion

    #region ModoAstral
    //Paramos modo astral y situaciones especiales (mo te tocan en modo astral, esferas que se activan por trigger, etc)
    public void PausarRadRojo()
    {
        if (rad_rojo != null)
        {
            rad_rojo.velocidadCierre = 0;
            rad_rojo.ScanDistance = rad_rojo.maxScanDistance;
        }
        if (rad_actual != null)
        {
            rad_actual.velocidadCierre = 0;  
        }
        if (rad_azul != null)
        {
            rad_azul.velocidadCierre = 0;         
        }
        eliminarSumus = true;

    }

    //Continuamos con las pelotas
    public void ContinuarRadRojo()
    {
        if (rad_actual != null)
        {
            rad_actual.ScanDistance = rad_actual.minScanDistance;        
            rad_actual.velocidadCierre = rad_actual.velocidadCierreAux;
        }     
        
        if(rad_rojo != null)
        {
            Destroy(rad_rojo.gameObject);
            rad_rojo = null;
        }
        if (rad_azul != null)
        {
            rad_azul.velocidadCierre = rad_azul.velocidadCierreAux;
            rad_azul.ScanDistance = rad_azul.minScanDistance;
        }

        eliminarSumus = false;
    }
    #endregion

    /// <summary>
    /// Only arms the jump buffer; MovementManager applies the impulse within the coyote window.
    /// </summary>
    public void Saltar()
    {
        fJumpPressedRemember = fJumpPressedRememberTime;
    }

    //Invertir los controles del PJ
    public void InvertInputs()
    {
        if(!invertirControles)
        {
            invertirControles = true;
        }
        else
        {
            invertirControles = false;
        }
    }

    //Genera el sprint
    private void Sprint()
    {
        if (isWalking && speedPercent > 0 && !dodging)
        {
            if (cantidadAlasRecolectadas > 0)
            {
                corriendo = true;
            }
            float tempVelocidadCorriendo = 40f; //Le agregue esta variable para poder definir la cantidad de incremento en la velocidadCorriendo segun la cantidad de alas
 
            velocidadCorriendo = tempVelocidadCorriendo;
            anim.SetBool("sprinting", true);

            if (cantidadAlasRecolectadas == 3 && rad_rojo != null)
            {
                if (moveSmashing)
                {
                    smashingTimer += Time.deltaTime;

                    if (smashingTimer >= smashingTimerThreshold)
                    {
                        smashingTimer = 0;
                        moveSmashing = false;

                    }
                    if (rad_rojo.ScanDistance < 5f && InputManager.Instance.PlayerAccion())
                    {
                        rad_rojo.ScanDistance += 0.5f;
                    }
                }
                if (rad_rojo.ScanDistance > 6f)
                {
                    moveSmashing = true;
                    smashingTimer = 0;
                }
            }
        }
    }
    private float smashingTimerThreshold = 2f;
    /// <summary>
    /// Records the latest contact normal for the steep-slope push in MovementManager.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Si no te bajan la vel al llegar arriba no subis la rampa
        hitNormal = hit.normal;

    }

    #region BossCollisions
    /// <summary>
    /// Increments and saves under the current level's key; other levels keep the count only in
    /// memory.
    /// </summary>
    public void sumarSimbolo()
    {
        Simbolo++;
        if (levelManager.Nivel1)
        {
            PlayerPrefs.SetInt("CantidadMemoriasRecolectadasNivel1", Simbolo);
        }
        if (levelManager.Nivel3)
        {
            PlayerPrefs.SetInt("CantidadMemoriasRecolectadasDesierto", Simbolo);
        }
        if (levelManager.Nivel5)
        {
            PlayerPrefs.SetInt("CantidadMemoriasRecolectadasBosque", Simbolo);
        }
    }

    /// <summary>
    /// Closes every active radar and saves the new total; AnimarAlasMochila picks up the change on
    /// the next Update.
    /// </summary>
    public void sumarAlas()
    {
        cantidadAlasRecolectadas++;
        if (rad_azul != null)
        {
            rad_azul.CerrarRadares();
        }
        if (rad_actual != null)
        {
            rad_actual.CerrarRadares();
        }
        if (rad_rojo != null)
        {
            rad_rojo.cerrarRadar();
        }
        PlayerPrefs.SetInt("AlasGlobal", cantidadAlasRecolectadas);
    }

    /// <summary>
    /// Clears the saved and current wing count, recalculates speeds for zero wings, and runs the
    /// collectable manager's UI coroutine.
    /// </summary>
    public void quitarAlas()
    {
        PlayerPrefs.SetInt("AlasGlobal", 0);
        cantidadAlasRecolectadas = 0;
        anim.SetBool("sprinting", false);
        VelocidadConAlas();
        StartCoroutine(FindObjectOfType<CollectableManager>().QuitarUI());
    }
    #endregion

    #region OtrasFunciones
    /// <summary>
    /// Only resets animator bools, stops the trail effect and ends any slide; with four wings the
    /// sprinting animation is kept.
    /// </summary>
    public void pararCoroutinesYAnimaciones()
    {
        cayendoConMos = false;
        mochi.anim.SetBool("moswigFlickr", false);
        shine_anim.SetBool("dash", false);
        anim.SetBool("mochiFast", false);
        anim.SetBool("tropezon", false);
        anim.SetBool("tambaleandingMos", false);
        anim.SetBool("running", false);
        if (cantidadAlasRecolectadas != 4)
        {
            anim.SetBool("sprinting", false);
        }
        CameraController.SetBool("sprintCam", false);
        trailEffect.Stop();
        dodgeOff();
    }
    #endregion

}
