/*
 * Runs one astral recharge prism. Entering its trigger starts or extends the player's astral mode,
 * grows the red radar, and can spawn enemies or activate a torii; leaving it undoes the recharge.
 * State is shared with ThirdPersonChar through its public fields (recarga, recargando, prisma,
 * rad_rojo and others). Three flags change behavior: inactivo keeps the prism off until the player
 * brings a carried prism, inhabilitado mutes it until the player no longer carries one, and
 * puzzleResuelto stops everything. Start links each child Spawner back to this prism, and
 * radarLimite's sphere is turned off or on together with the prism.
 */
using UnityEngine;

//carga astral
public class recargaRojo : MonoBehaviour
{

    private ThirdPersonChar Player;
    private EsferaRadar radar;

    public bool entro;

    public Animator anim;
    public Animator icono;

    /// <summary>
    /// Set on exit while in astral mode with a radar; once true, this prism no longer adds scan
    /// distance.
    /// </summary>
    [SerializeField] public bool usado;

    /// <summary>
    /// While true, the prism shows as off and recharges nothing; HabilitarPrisma clears it and
    /// DeshabilitarPrisma sets it.
    /// </summary>
    [SerializeField] public bool inactivo;
    [SerializeField] private bool humEspecial;
    [SerializeField] private bool sinHumEspecial;

    [SerializeField] private GameObject particulas;

    [SerializeField] private bool spawnInfinito;

    [Header("Trigger del Torii más cercano.")]
    public Transform ultimoTorii;

    public Spawner[] spawner;

    /// <summary>
    /// Once set, this only clears in Update after the player stops carrying a prism.
    /// </summary>
    public bool inhabilitado;
    public bool puzzleResuelto;

    bool spawnInfinitoAux;

    [Header("ACTIVAR TORII")]
    [SerializeField] private bool activarTorii;
    [SerializeField] private GameObject triggerEscenaTorii;
    [SerializeField] private GameObject particlesTorii;
    [SerializeField] ParticleSystem particlesSpawn;

    [Header("RADAR QUE LIMITA LA ESFERA")] 
    public Radar radarLimite;

    void Awake()
    {
        anim = GetComponent<Animator>();

        Player = FindObjectOfType<ThirdPersonChar>();
        radar = FindObjectOfType<EsferaRadar>();

        spawner = GetComponentsInChildren<Spawner>();

        spawnInfinitoAux = spawnInfinito;
    }

    void Start()
    {
        if (spawner != null)
        {
            foreach (Spawner s in spawner)
            {
                // Gives each child spawner a reference back to this prism.
                s.prisma = this;
            }
        }

        if (puzzleResuelto)
        {
            return;
        }

        if (inactivo)
        {
            // Passing true skips SalirDeLaEsfera, because the player cannot already be inside the
            // sphere at scene start.
            DeshabilitarPrisma(true);
        }
    }

    public void PuzzleResuelto()
    {
        

        if (radarLimite != null)
        {
            radarLimite.CerrarEsferas();
            radarLimite.SalirDeLaEsfera();
            radarLimite.DesactivarEsfera();
        }


        GetComponent<BoxCollider>().enabled = true;
        anim.SetTrigger("deshabilitado");
        anim.SetBool("activable", false);
        GetComponent<SphereCollider>().enabled = false;
    }

    void Update()
    {
        if (puzzleResuelto)
        {
            return;
        }


        //en la esfera
        if (inhabilitado)
        {
            // Keeps the prism muted until the carried prism is gone, holding activable false every
            // frame meanwhile.
            if (!Player.prisma)
            {
                inhabilitado = false;
            }

            anim.SetBool("activable", false);
            return;
        }


        if (Player.enAstral)
        {
            anim.SetBool("moswigSpotApagado", false);
        }
        else
        {
            anim.SetBool("moswigSpotApagado", true);
        }

        if (Player.prisma)
        {
            // Shown as activable only while the player carries a prism; otherwise the collider is
            // turned off and the inactivo trigger is set.
            if (inactivo)
            {
                anim.SetBool("activable", true);
            }
        }
        else if (inactivo)
        {
            GetComponent<BoxCollider>().enabled = false;
            anim.SetBool("activable", false);
            anim.SetTrigger("inactivo");
        }

        
    }

    
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && !Player.isTalking)
        {
            if (inhabilitado || puzzleResuelto)
            {
                return;
            }

            if (!Player.puedeAstral)
            {
                return;
            }


            // Records this prism's nearest torii on the player before any state change, even when
            // the prism is inactive.
            if (ultimoTorii != null)
            {
                Player.ultimoTorii = this.ultimoTorii;
            }

            //si la esfera astral est√° desactivada..
            if (Player.prisma && inactivo)
            {
                // HabilitarPrisma clears inactivo, so the same entry goes on into the active
                // branch below.
                HabilitarPrisma();
            }

            if (!inactivo)
            {
                Player.recarga = this;

                //para el mesh spot (que brilla al pasar por encima)
                anim.SetBool("moswigSpotActive", true);


               Player.puedeReal = false;


                Player.ultimoMoswigSpot = this.transform.position;

                

                entrarEnModoAstral();

                // The field found in Awake is replaced by the player's red radar, and the radar
                // blocks below are skipped while that is null.
                radar = Player.rad_rojo;




                if (radar != null)
                {
                    if (Player.enAstral && radar.cargoMax)
                    {
                        radar.MaxearTiempo();
                    }
                }

                
                

                if (radar != null)
                {

                    if (!usado)
                    {
                        // Growth happens only on a prism not yet used, below 10, in astral mode
                        // and before cargoMax: a distance of 5 becomes 15, while 12 stays 12.
                        if (radar.maxScanDistance < 10f)
                        {
                            if (Player.enAstral)
                            {
                                if (!radar.cargoMax)
                                {
                                    radar.maxScanDistance = radar.maxScanDistance + 10f;
                                }
                            }
                            
                        }
                    }
                        
                }


                AudioManager.instance.Play("prism");

                entro = true;

                if (humEspecial)
                {
                    Player.enHumEspecial = true;

                    foreach (Spawner s in spawner)
                    {
                        if (s != null)
                        {
                            if (spawnInfinito)
                            {
                                StartCoroutine(s.EnemySpawn());
                            }

                            else
                            {
                                // A non-infinite spawner fires only once: it is skipped if it has
                                // already spawned or PlayerPrefs holds 1 under "SpawnerID" plus
                                // its id.
                                if(s.spawneo || PlayerPrefs.GetInt("SpawnerID" + s.spawnerID) == 1)
                                {
                                    print("no puede spawnear, puede que no esté marcado como spawnInfinito el boolean");
                                }
            
                                else
                                {
                                    StartCoroutine(s.EnemySpawn());
                                }
                                
                            }
                            
                        }
                        
                    }
                    
                }

                if (sinHumEspecial)
                {
                    Player.noHumEspecial = true;
                }

                if(activarTorii)
                {
                    triggerEscenaTorii.SetActive(true);
                    particlesTorii.SetActive(true);
                    particlesSpawn.Play();
                    particlesSpawn.GetComponent<AudioSource>().PlayDelayed(.5f);
                    // Cleared after the first activation, so the torii effects play once for the
                    // life of this prism.
                    activarTorii = false;
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (inhabilitado || puzzleResuelto)
            {
                return;
            }

            // Set even for an inactive prism, before the inactivo check.
            Player.puedeDescansar = true;

            if (!inactivo)
            {
                Player.recarga = null;

                anim.SetBool("moswigSpotActive", false);

          

                if (Player.rad_rojo != null)
                {
                    // Float comparison: the radar is closed unless its current distance exactly
                    // equals its maximum.
                    if (Player.rad_rojo.ScanDistance != Player.rad_rojo.maxScanDistance)
                    {
                        Player.rad_rojo.cerrarRadar();
                    }
                    // Exact match: cargoMax is set only when the maximum is exactly 30.
                    if (Player.rad_rojo.maxScanDistance == 30)
                    {
                        Player.rad_rojo.cargoMax = true;
                    }

                }
                Player.enHumEspecial = false;

                AudioManager.instance.StopPlaying("prism");

                Player.recargando = false;

                entro = false;


                if (Player.enAstral)
                {
                    if (Player.rad_rojo != null)
                    {
                        // Replaces the closing speed of 100 set on entry, and marks the prism as
                        // used so a later entry adds no more distance.
                        Player.rad_rojo.auxVelocidadCierreConMochila = .12f;
                        usado = true;
                    }
                }

                if (sinHumEspecial)
                {
                    Player.noHumEspecial = false;
                }
            }
        }
    }

    /// <summary>
    /// Same cleanup as OnTriggerExit for an active prism, but it leaves puedeDescansar, usado and
    /// the radar's closing speed unchanged.
    /// </summary>
    public void SalirPrisma()
    {
        if (inhabilitado || puzzleResuelto)
        {
            return;
        }

        if (!inactivo)
        {
            Player.recarga = null;

            anim.SetBool("moswigSpotActive", false);



            if (Player.rad_rojo != null)
            {
                if (Player.rad_rojo.ScanDistance != Player.rad_rojo.maxScanDistance)
                {
                    Player.rad_rojo.cerrarRadar();
                }
                if (Player.rad_rojo.maxScanDistance == 30)
                {
                    Player.rad_rojo.cargoMax = true;
                }

            }
            Player.enHumEspecial = false;

            AudioManager.instance.StopPlaying("prism");

            Player.recargando = false;

            entro = false;

            if (sinHumEspecial)
            {
                Player.noHumEspecial = false;
            }
        }
    }


    void entrarEnModoAstral()
    {
        if (!Player.puedeAstral)
        {
            return;
        }

        Player.recargando = true;

        // With no red radar yet, astral mode is started through the radar found earlier and the
        // boost count is reset to 0.
        if(Player.rad_rojo == null)
        {
            StartCoroutine(radar.EntrarEnAstral());
            Player.cantidadBoost = 0;
        }
        
        if (Player.enAstral && Player.rad_rojo != null)
        {
            // While not with the mochi, the radar is forced to keep scanning, its closing speed is
            // set to 100 and any pending cerrarRadar Invoke on it is cancelled.
            if (!Player.mochi.mochi) //si no est√° con el mochi
            {
                Player.rad_rojo._scanning = true;
                Player.rad_rojo.auxVelocidadCierreConMochila = 100;
                Player.rad_rojo.CancelInvoke("cerrarRadar");
            }
        }
    }

    public void DeshabilitarPrisma(bool start)
    {
        if (radarLimite != null)
        {
            radarLimite.CerrarEsferas();

            // SalirDeLaEsfera is called only outside Start, when the player may be inside the
            // sphere.
            if(!start)
            {
                radarLimite.SalirDeLaEsfera();
            }
            
            radarLimite.DesactivarEsfera();
        }

        GetComponent<BoxCollider>().enabled = true;
        anim.SetTrigger("deshabilitado");
        particulas.SetActive(false);
        inactivo = true;
    }

    void HabilitarPrisma()
    {
        if (radarLimite != null)
        {
            radarLimite.ActivarEsfera();
        }

        GetComponent<BoxCollider>().enabled = false;
        // Clears an inactivo trigger that Update may have queued, so it does not fire after the
        // prism turns on.
        anim.ResetTrigger("inactivo");
        particulas.SetActive(true);
        inactivo = false;
        // Uses up the carried prism; other inactive prisms then stop showing as activable on their
        // next Update.
        Player.prisma = false;

        Player.humParticles.Stop();

        Player.shine_anim.SetLayerWeight(1, 0);
        Player.mochi.anim.SetLayerWeight(1, 0);


    }
}
