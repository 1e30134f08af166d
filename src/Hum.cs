/*
 * Drives one Hum enemy on a NavMeshAgent that exists only while the player is in the astral state.
 * Each frame Update measures the distance to the player and destroys the Hum if any survival
 * condition fails. Otherwise it runs the sight check and movement, then resolves contact: a
 * vulnerable Hum is captured, and any other makes the player's red radar leave astral exploding.
 * Movement either chases or flees (AlejarseOAtacar) or patrols (MoveBetweenPoints). Patrol is
 * gated by the shared flags vioAlJugador, distraido and comenzoCoroutine, which coroutines set and
 * clear after delays. The child light fades to red, cyan or yellow to show the normal, vulnerable
 * or distracted state.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using System.Collections;

public class Hum : MonoBehaviour
{
    /// <summary>
    /// Contact range checked in Update after movement; inside it a vulnerable Hum is captured, and
    /// any other makes the red radar leave astral exploding, again on every frame the player stays
    /// inside.
    /// </summary>
    public float distanciaCapturar = 3f;
    /// <summary>
    /// Full width of the view cone; CalcularFOV compares against half of it, so 90 allows 45
    /// degrees to each side of forward.
    /// </summary>
    public float fovAngle = 90f;

    Vector3 origen;
    NavMeshAgent agent;
    Radar rad;
    float distanciaEntreJugadorIA;

    public ThirdPersonChar player;
    AudioManager audioManager;
    LevelManager levelManager;
    /// <summary>
    /// Set by Morir so repeated Destruir calls do nothing; Destroy only takes effect at the end of
    /// the frame, so without it a second call in that frame would spawn particles and sound again.
    /// </summary>
    bool destruyo;

    [SerializeField]
    bool humShiny;
    [SerializeField]
    bool humRojo;
    public bool noSeVulnera;
    [SerializeField]
    bool humTP;
    [SerializeField]
    bool humFijo;

    [SerializeField]
    GameObject deathParticles;
    [SerializeField]
    Animator anim;

    [SerializeField]
    float aceleracionPatrullando = 50f;
    [SerializeField]
    float velocidadPatrullando = 4f;
    [Tooltip("Distancia para que el Hum se percate de que el jugador está cerca y empiece a correr.")]
    [SerializeField]
    float distanciaParaCorrer = 6f;
    [SerializeField]
    float tiempoParaVolverAPatrullar = 2f;
    [Tooltip("Distancia a la que llega la visión del Hum para detectar al jugador si no está escondido.")]
    [SerializeField]
    float distanciaParaVerAlJugador = 20f;
    [Tooltip("Tiempo en segundos que el enemigo permanecerá en estado Idle.")]
    [SerializeField]
    float idleDuration = 5f;
    [Tooltip("Tiempo en segundos entre cada pausa para entrar en estado Idle.")]
    [SerializeField]
    float tiempoEntrePausasIdle = 10f;

    public GameObject memoria;
    public Spawner spawner;

    public Vector3 walkPoint;
    bool walkPointSet;
    public float walkPointRange;
    public LayerMask whatIsGround;
    float patrullo;
    [SerializeField]
    float timerEsfera;

    [Header("Hums TP")]
    [SerializeField]
    private cambioDeEscena cambioEscena;
    public string nombreLevel;
    /// <summary>
    /// Agent speed and acceleration as configured at Start; patrol overwrites the agent's values,
    /// and AtacarJugador restores these for the chase.
    /// </summary>
    private float velocidadAux, aceleracionAux;

    private float angleToPlayer;
    /// <summary>
    /// While true the Hum keeps chasing or fleeing and MoveBetweenPoints does nothing;
    /// VolverAPatrullar clears it after tiempoParaVolverAPatrullar seconds.
    /// </summary>
    private bool vioAlJugador;
    private bool corutinaEscondidoAux;

    private GameObject sphereCenter;
    /// <summary>
    /// Time the last idle pause ended or was interrupted; a new pause starts once more than
    /// tiempoEntrePausasIdle seconds have passed since then.
    /// </summary>
    private float lastPauseTime;
    private IEnumerator idleCoroutine;

    [Header("ANIMATOR VULNERABLE")]
    public Animator vulnerableAnim;

    public bool vulnerable;
    [SerializeField]
    private float velocidadVulnerable;

    [Header("MOVIMIENTO ENTRE DOS PUNTOS")]
    public Transform pointA;
    public Transform pointB;
    private bool movingToPointA;
    private GameObject cuboDetectado;

    [Header("LUCES")]
    private Light luz;

    [Header("UI idle")]
    public GameObject UI;
    public GameObject UIAlert;
    /// <summary>
    /// Set the first time the Hum starts attacking and never cleared in this class, so the alert
    /// sprite and sound play once per Hum.
    /// </summary>
    private bool alerto;
    /// <summary>
    /// True for the whole of DoIdlePause and blocks patrol movement while set.
    /// </summary>
    private bool distraido;
    /// <summary>
    /// True while a Distraccion coroutine runs, so only one runs at a time and patrol leaves its
    /// destination alone.
    /// </summary>
    private bool comenzoCoroutine;
    // Start is called before the first frame update
    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>();
        agent = GetComponent<NavMeshAgent>();
        origen = transform.position;
        player = FindObjectOfType<ThirdPersonChar>();
        levelManager = FindObjectOfType<LevelManager>();
        luz = GetComponentInChildren<Light>();

        if (humTP)
        {
            cambioEscena = FindObjectOfType<cambioDeEscena>();
        }

        velocidadAux = agent.speed;
        aceleracionAux = agent.acceleration;


        // Without fixed patrol points the spawner's sphere is the patrol area, so spawner must be
        // assigned in that case; with pointA set, sphereCenter stays null.
        if (pointA == null)
        {
            sphereCenter = spawner.esferaPatrullar;
        }

        if (sphereCenter != null)
        {
            SphereCollider sphereCollider = sphereCenter.GetComponent<SphereCollider>();
            if (sphereCollider != null)
            {
                // Uses the collider's radius as written, so any scale on the sphere object is not
                // applied to the patrol range.
                walkPointRange = sphereCollider.radius;
            }
        }

        if (vulnerable)
        {
            CambiarColorACyan();
        }
    
        if (UI != null)
        {
            UI.SetActive(false);
        }
        if (UIAlert != null)
        {
            UIAlert.SetActive(false);
        }

        // Backdates the last pause by a random 0 to tiempoEntrePausasIdle seconds so Hums do not
        // pause together; with 10 and a roll of 4, the first pause comes about 6 seconds after
        // Start.
        lastPauseTime = Time.time - Random.Range(0f, tiempoEntrePausasIdle);
    }

    // Update is called once per frame
    void Update()
    {
        // Stored in the field as well, because AlejarseOAtacar reads the field rather than an
        // argument.
        distanciaEntreJugadorIA = Vector3.Distance(transform.position, player.transform.position);

        if (player.rad_actual != null)
        {
            rad = player.rad_actual;
        }

        // Removes the Hum when the player discards it, is more than 150 units away, has no red
        // radar or leaves astral, or when the agent is off the NavMesh; returning here means the
        // following enAstral check always passes.
        if (player.eliminarSumus || distanciaEntreJugadorIA > 150 || player.rad_rojo == null || !agent.isOnNavMesh || !player.enAstral)
        {
            Destruir();
            return;
        }

        if (player.enAstral)
        {
            CalcularFOV();
            moverHum(distanciaEntreJugadorIA);
        }

        // Runs after movement but uses the distance measured at the start of this frame.
        if (distanciaEntreJugadorIA < distanciaCapturar)
        {
            // A vulnerable Hum is captured and the player's enemy tracker is hidden; the return
            // skips the radar explosion below.
            if (vulnerable)
            {
                CapturarHum();
                player.seguirEnemigos.SetActive(false);
                return;
            }
            player.rad_rojo.SalirAstralExplotando();
        }
    }

    /// <summary>
    /// Fades the child light's colour and temperature linearly from their current values to the
    /// targets over duration seconds, then sets the targets exactly because the last loop step
    /// stops just short of them. With duration 0.1 and 0.05 seconds elapsed, both values are
    /// halfway.
    /// </summary>
    IEnumerator CambiarColorYLuzSuavemente(Color newColor, float nuevaTemperatura, float duration)
    {
        Color originalColor = luz.color;
        float originalTemperature = luz.colorTemperature;

        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            luz.color = Color.Lerp(originalColor, newColor, elapsedTime / duration);
            luz.colorTemperature = Mathf.Lerp(originalTemperature, nuevaTemperatura, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        luz.color = newColor;
        luz.colorTemperature = nuevaTemperatura;
    }

    /// <summary>
    /// Marks the player as seen only when they are inside half the cone, within
    /// distanciaParaVerAlJugador and not hidden, and the ray's first hit is the player's own
    /// transform, so walls block sight and a hit on a child collider does not count.
    /// VolverAPatrullar is started only on the change from unseen to seen; clearing the flag is
    /// left to VolverAPatrullar and ChocoObstaculo.
    /// </summary>
    void CalcularFOV()
    {
        Vector3 dirToPlayer = player.transform.position - transform.position;
        float distanceToPlayer = dirToPlayer.magnitude;
        angleToPlayer = Vector3.Angle(transform.forward, dirToPlayer);

        RaycastHit hit;
        if (angleToPlayer < fovAngle / 2 && distanceToPlayer <= distanciaParaVerAlJugador && !player.escondido)
        {
            if (Physics.Raycast(transform.position, dirToPlayer, out hit, distanciaParaVerAlJugador) && hit.collider.transform == player.transform)
            {
                if (!player.escondido)
                {
                    if (!vioAlJugador)
                    {
                        StartCoroutine(VolverAPatrullar());
                    }
                    vioAlJugador = true;
                }
                else
                {
                    vioAlJugador = false;
                }
            }
        }
    }

    /// <summary>
    /// Applies the capture reward by type. A shiny Hum that is not red first unlocks its
    /// achievement. Shiny and red Hums then give the player a red Hum and disable the spawner's
    /// prism if the player has no prism, without destroying this Hum here; otherwise they are just
    /// counted and destroyed. A teleport Hum exits astral and loads nombreLevel. A Hum holding a
    /// memory plays its timeline, registers its ID, removes the Spawner component and exits astral.
    /// Any other Hum is counted and destroyed.
    /// </summary>
    void CapturarHum()
    {
        if (!humRojo)
        {
            if (humShiny)
            {
                if (SteamIntegration.Instance != null)
                {
                    SteamIntegration.Instance.UnlockAchievement("HUM_SHINY");
                }

                if (!player.prisma)
                {
                    player.HumRojo();
                    spawner.prisma.DeshabilitarPrisma(false);
                    spawner.prisma.inhabilitado = true;
                    
                    AudioManager.instance.Play("humCapturado");
                    GuardarHums();
                }
                else
                {
                    GuardarHums();
                    Destruir();
                }
            }
            else if (humTP)
            {
                StartCoroutine(player.SalirAstral());
                cambioEscena.LoadLevelName(nombreLevel, true);
                Destruir();
            }
            else if(memoria != null)
            {
                memoria.GetComponent<activar_Timeline>().EntroTimeline();
                memoria.GetComponent<MemoriaID>().RegistrarID();
                
                if (spawner != null)
                {
                    // Destroys only the Spawner component, leaving its GameObject in place.
                    Destroy(spawner);
                }

                GuardarHums();
                player.SalirDelAstral();
                Destruir();

            }
            else
            {
                GuardarHums();
                Destruir();
            }
        }

        if (humRojo)
        {
            if (!player.prisma)
            {
                player.HumRojo();
                spawner.prisma.DeshabilitarPrisma(false);
                spawner.prisma.inhabilitado = true;

                AudioManager.instance.Play("humCapturado");
                GuardarHums();
            }
            else
            {
                GuardarHums();
                Destruir();
            }
        }
    }

    void GuardarHums()
    {
        // Reads 0 when the key has never been written. The threshold is tested on the count before
        // this capture, so with 10 stored, the eleventh capture writes 11 and plays the Hum
        // timeline; the Hum key makes that happen once, but only when the level has a timelineHum.
        int humsCapturados = PlayerPrefs.GetInt("HumsCapturados");
        PlayerPrefs.SetInt("HumsCapturados", humsCapturados + 1);

        if (humsCapturados >= 10 && PlayerPrefs.GetInt("Hum") == 0)
        {
            if (levelManager.timelineHum != null)
            {
                PlayerPrefs.SetInt("Hum", 1);
                levelManager.timelineHum.GetComponentInChildren<activar_Timeline>().timeline.Play();
                levelManager.timelineHum.GetComponentInChildren<MemoriaID>().RegistrarID();

                if (SteamIntegration.Instance != null)
                {
                    SteamIntegration.Instance.UnlockAchievement("HUM");
                }
            }
        }
    }

    /// <summary>
    /// Entry point for removal from any caller; together with the destruyo flag, Morir runs at most
    /// once per Hum.
    /// </summary>
    public void Destruir()
    {
        if (!destruyo)
        {
            Morir();
        }
    }

    private void Morir()
    {
        destruyo = true;
        Instantiate(deathParticles, transform.position, Quaternion.identity);
        audioManager.Play("muerteBicho");
        Destroy(gameObject);
    }

    /// <summary>
    /// dirFromPlayer is the unit vector from the player to the Hum and is used by both chase and
    /// flee. A running player is noticed from 10 units instead of distanciaParaCorrer. The patrol
    /// step runs after the reaction step on every frame, but it returns at once while vioAlJugador
    /// is set.
    /// </summary>
    void moverHum(float distanciaEntreJugadorIA)
    {
        Vector3 dirFromPlayer = (transform.position - player.transform.position).normalized;
        if (!agent.isOnNavMesh)
        {
            return;
        }
        corutinaEscondidoAux = false;
        CuboDetectado();

        if (player.corriendo)
        {
            AlejarseOAtacar(dirFromPlayer, 10f);
        }
        else
        {
            AlejarseOAtacar(dirFromPlayer, distanciaParaCorrer);
        }

        MoveBetweenPoints();
    }

    /// <summary>
    /// Reacts when the player was seen, or is within distanciaCorrer while the agent is moving and
    /// the player is not hidden, so a paused Hum with a stopped agent reacts only to sight.
    /// Proximity alone starts VolverAPatrullar so the reaction expires. The chase and flee helpers
    /// set vioAlJugador, so later frames take the sight branch without starting another timer.
    /// </summary>
    void AlejarseOAtacar(Vector3 dirFromPlayer, float distanciaCorrer)
    {
        if (vioAlJugador || (distanciaEntreJugadorIA < distanciaCorrer && !agent.isStopped && !player.escondido))
        {
            if (!vioAlJugador)
            {
                StartCoroutine(VolverAPatrullar());
            }
            if (vulnerable)
            {
                AlejarseDelJugador(dirFromPlayer);
            }
            else
            {
                if (!alerto)
                {
                    if (UIAlert != null)
                    {
                        MostrarYOcultarAlert(UIAlert);
                    }
                    AudioManager.instance.Play("alert");
                    alerto = true;
                }
                AtacarJugador(dirFromPlayer);
            }
        }
    }

    /// <summary>
    /// Any collider within 1 unit straight ahead drops the chase and the current walk point.
    /// </summary>
    void ChocoObstaculo()
    {
        // Raycast to detect obstacles in front of the enemy
        if (Physics.Raycast(transform.position, transform.forward, 1f))
        {
            vioAlJugador = false;
            walkPointSet = false;
        }
    }

    /// <summary>
    /// Ends a chase or flight after tiempoParaVolverAPatrullar seconds, even if the player is still
    /// visible; the next sighting or proximity check starts a new one.
    /// </summary>
    IEnumerator VolverAPatrullar()
    {
        yield return new WaitForSeconds(tiempoParaVolverAPatrullar);
        vioAlJugador = false;
        corutinaEscondidoAux = true;
    }

    /// <summary>
    /// Steps one unit toward the player each frame, because dirFromPlayer has length 1. With the
    /// Hum at (0,0,5) and the player at the origin, the direction is (0,0,1) and the destination is
    /// (0,0,4). Any idle pause is cancelled and the chase speed is restored.
    /// </summary>
    void AtacarJugador(Vector3 dirFromPlayer)
    {
        vioAlJugador = true;
        StopIdleCoroutine();

        // Flattening keeps the rotation level and the destination at the Hum's own height; the
        // LookAt below overrides the first rotation, leaving the Hum facing the player.
        dirFromPlayer.y = 0;
        transform.rotation = Quaternion.LookRotation(dirFromPlayer);
        agent.speed = velocidadAux;
        agent.acceleration = aceleracionAux;

        anim.SetBool("walking", false);
        anim.SetBool("idle", false);
        walkPointSet = false;

        Vector3 chasePos = transform.position - dirFromPlayer;
        // Hago girar a las vacas para que miren en la dirección en la que van a correr
        transform.LookAt(chasePos);
        agent.SetDestination(chasePos);
    }

    /// <summary>
    /// Mirror of AtacarJugador for a vulnerable Hum: the destination is one unit directly away from
    /// the player at velocidadVulnerable, renewed each frame so the Hum keeps retreating while the
    /// reaction lasts.
    /// </summary>
    void AlejarseDelJugador(Vector3 dirFromPlayer)
    {
        vioAlJugador = true;
        StopIdleCoroutine();
        dirFromPlayer.y = 0;
        transform.rotation = Quaternion.LookRotation(dirFromPlayer);
        agent.speed = velocidadVulnerable;
        agent.acceleration = aceleracionAux;

        anim.SetBool("walking", false);
        walkPointSet = false;

        Vector3 runAwayPos = transform.position + dirFromPlayer;
        // Hago girar a las vacas para que miren en la dirección en la que van a correr
        transform.LookAt(runAwayPos);
        agent.SetDestination(runAwayPos);
    }

    IEnumerator ResetPatrullar()
    {
        yield return new WaitForSeconds(2);
        patrullo = Time.time;
    }

    void Patroling()
    {
        MoveToWalkPoint();
    }

    /// <summary>
    /// Patrol step, with gates checked in order. It stops for a chase, for a running distraction
    /// (which also drops the walk point) and for an idle pause. A fixed Hum only idles. Next comes
    /// a due idle pause, then random sphere patrol when no points are set, and otherwise
    /// back-and-forth between pointA and pointB. DoIdlePause sets distraido before its first wait,
    /// so the next frame returns at that check and only one pause starts per interval.
    /// </summary>
    void MoveBetweenPoints()
    {
        if (vioAlJugador)
        {
            return;
        }

        if (comenzoCoroutine)
        {
            walkPointSet = false;
            return;
        }

        if (distraido)
        {
            return;
        }

        if (humFijo)
        {
            anim.SetBool("walking", false);
            anim.SetBool("idle", true);
            return;
        }

        if (Time.time - lastPauseTime > tiempoEntrePausasIdle)
        {
            idleCoroutine = DoIdlePause();
            StartCoroutine(idleCoroutine);
            return;
        }

        if (pointA == null && pointB == null)
        {
            Patroling();
            return;
        }

        // Configura la velocidad y aceleración del agente para patrullaje
        agent.speed = velocidadPatrullando;
        agent.acceleration = aceleracionPatrullando;

        // The destination is set every frame and flips when the Hum is within 1 unit or the
        // finished path is inside the stopping distance.
        Transform destination = movingToPointA ? pointA : pointB;
        agent.SetDestination(destination.position);

        // Cambia de dirección si ha llegado al destino actual
        if (Vector3.Distance(transform.position, destination.position) < 1f
            || (!agent.pathPending && agent.remainingDistance < agent.stoppingDistance))
        {
            movingToPointA = !movingToPointA; // Cambia el destino a el otro punto
        }

        anim.SetBool("walking", true);
    }

    /// <summary>
    /// Random patrol inside the spawner sphere; a new walk point is sampled whenever none is set,
    /// including after arrival. A vulnerable Hum starts a fresh cyan fade on each call.
    /// </summary>
    void MoveToWalkPoint()
    {
        if (vulnerable)
        {
            CambiarColorACyan();
        }
        // Configura la velocidad y aceleración del agente para patrullaje
        agent.speed = velocidadPatrullando;
        agent.acceleration = aceleracionPatrullando;
        anim.SetBool("walking", true);

        // Busca un nuevo punto de patrullaje si no tiene uno establecido
        if (!walkPointSet)
            SearchWalkPoint();

        // Establece el destino del agente al punto de patrullaje si uno se ha establecido
        if (walkPointSet)
            agent.SetDestination(walkPoint);

        // Arrival uses the full 3D distance, so a height gap between the pivot and the sampled
        // NavMesh point counts toward the 1-unit threshold.
        if ((transform.position - walkPoint).magnitude < 1f)
        {
            walkPointSet = false;
            print("Llegó a la distancia del walkpoint");
        }
    }

    /// <summary>
    /// Holds the agent still for idleDuration seconds with the idle sprite shown. Afterwards it
    /// resumes the agent only if it is still on the NavMesh with a valid path and stamps
    /// lastPauseTime to restart the interval. It also clears the distraction and walk-point state,
    /// since this pause also serves as the reaction to a nearby cube.
    /// </summary>
    IEnumerator DoIdlePause()
    {
        anim.SetBool("walking", false);
        anim.SetBool("idle", true);
        agent.isStopped = true;
        distraido = true;
        if (UI != null)
        {
            MostrarSpriteConEfecto(UI);
        }

        yield return new WaitForSeconds(idleDuration);
        if (agent.isOnNavMesh && !agent.isPathStale)
        {
            agent.isStopped = false;
        }
        anim.SetBool("idle", false);
        anim.SetBool("walking", true);

        lastPauseTime = Time.time;

        if (UI != null)
        {
            OcultarSpriteConEfecto(UI);
        }
        distraido = false;
        walkPointSet = false;
        cuboDetectado = null;
        comenzoCoroutine = false;
        if (!vulnerable)
        {
            StartCoroutine(CambiarColorYLuzSuavemente(Color.red, 1500f, 0.1f));
        }
        else
        {
            CambiarColorACyan();
        }
    }

    /// <summary>
    /// Cancels a running idle pause when a chase or flight begins, undoing its agent and animator
    /// changes and restarting the pause interval; the light colour is reset on every call, whether
    /// or not a pause was running.
    /// </summary>
    void StopIdleCoroutine()
    {
        if (idleCoroutine != null)
        {
            StopCoroutine(idleCoroutine);
            idleCoroutine = null;
            anim.SetBool("idle", false);
            anim.SetBool("walking", true);
            agent.isStopped = false;
            lastPauseTime = Time.time; // Actualiza el tiempo de la última pausa aquí también
        }
        if (!vulnerable)
        {
            StartCoroutine(CambiarColorYLuzSuavemente(Color.red, 1500f, 0.1f));
        }
        else
        {
            CambiarColorACyan();
        }
    }

    /// <summary>
    /// Picks a random point up to walkPointRange from the sphere centre and snaps it to the nearest
    /// NavMesh within the same range; with a range of 8, the candidate lies inside an 8-unit ball.
    /// If sampling fails, walkPointSet stays false and the next patrol frame tries again.
    /// </summary>
    void SearchWalkPoint()
    {
        Vector3 randomDirection = Random.insideUnitSphere * walkPointRange + sphereCenter.transform.position;
        NavMeshHit hit;

        if (NavMesh.SamplePosition(randomDirection, out hit, walkPointRange, NavMesh.AllAreas))
        {
            walkPointSet = true;
            walkPoint = hit.position;
        }
    }

    /// <summary>
    /// Reacts only to a remembered cube with mass below 1 that is fully at rest while the agent is
    /// moving. Closer than 3 units, every coroutine on this Hum is stopped, including
    /// VolverAPatrullar and fades, before a yellow fade and an idle pause begin; the stopped agent
    /// then keeps this from repeating. Farther away, one Distraccion is started.
    /// </summary>
    void CuboDetectado()
    {
        if (cuboDetectado != null)
        {
            Rigidbody rigidBody = cuboDetectado.GetComponent<Rigidbody>();
            if (rigidBody.mass < 1)
            {
                float distanceToCube = Vector3.Distance(cuboDetectado.transform.position, transform.position);

                if (rigidBody.velocity.magnitude <= 0.01f && rigidBody.velocity == Vector3.zero && !agent.isStopped)
                {
                    if (distanceToCube < 3)
                    {
                        StopAllCoroutines();
                        StartCoroutine(CambiarColorYLuzSuavemente(Color.yellow, 5500f, 0.5f));
                        idleCoroutine = DoIdlePause();
                        StartCoroutine(idleCoroutine);
                    }
                    else
                    {
                        if (!comenzoCoroutine)
                        {
                            comenzoCoroutine = true;
                            StartCoroutine(Distraccion(cuboDetectado));
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the cube's current position as the destination once and walks there, lit yellow, for 5
    /// seconds. It then restores the state colour, clears the distraction flags and the remembered
    /// cube, and takes one patrol step.
    /// </summary>
    IEnumerator Distraccion(GameObject other)
    {
        if (!agent.isOnNavMesh)
        {
            print("rompe la coroutine");
            yield break;
        }
        agent.isStopped = false;
        agent.SetDestination(other.transform.position);
        print("empezó la coroutina" + agent.destination);
        anim.SetBool("idle", false);
        anim.SetBool("walking", true);
        StartCoroutine(CambiarColorYLuzSuavemente(Color.yellow, 5500f, 0.1f));

        yield return new WaitForSeconds(5f);

        if (!vulnerable)
        {
            StartCoroutine(CambiarColorYLuzSuavemente(Color.red, 1500f, 0.1f));
        }
        else
        {
            CambiarColorACyan();
        }
        distraido = false;
        walkPointSet = false;
        cuboDetectado = null;
        comenzoCoroutine = false;

        if (agent.isOnNavMesh)
        {
            MoveBetweenPoints();
        }
    }

    /// <summary>
    /// Checks if the obstacle detected is a cube to call it or not.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        // Remembers only the first solid cube touched; further cubes are ignored until the cube is
        // cleared after a pause or distraction.
        if (other.CompareTag("Cubo"))
        {
            BoxCollider boxCollider = other.GetComponent<BoxCollider>();
            if (!boxCollider.isTrigger)
            {
                if (cuboDetectado == null)
                {
                    cuboDetectado = other.gameObject;
                }
            }
        }
    }

    /// <summary>
    /// Hides the radar sphere's attack UI when this Hum leaves it.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Esfera"))
        {
            other.GetComponent<EsferaRadar>().OcultarUIAtaque();
        }
    }

    /// <summary>
    /// Fades the light to the vulnerable colour parsed from the hex string, at a temperature of
    /// 6900.
    /// </summary>
    public void CambiarColorACyan()
    {
        Color color;
        ColorUtility.TryParseHtmlString("#009898", out color);

        StartCoroutine(CambiarColorYLuzSuavemente(color, (6900f), 0.1f));
    }

    /// <summary>
    /// Pops the sprite in from zero to 0.2 scale over 0.5 seconds; easeOutBack overshoots slightly
    /// before settling.
    /// </summary>
    public void MostrarSpriteConEfecto(GameObject sprite)
    {
        Vector3 tamanhoSprite = new Vector3(0.2f, 0.2f, 0.2f);

        // Asegúrate de que el sprite comience con escala cero
        sprite.transform.localScale = Vector3.zero;
        sprite.SetActive(true);

        // Escala el sprite desde cero a tamanhoSprite en 0.5 segundos
        LeanTween.scale(sprite, tamanhoSprite, 0.5f).setEase(LeanTweenType.easeOutBack);
    }

    /// <summary>
    /// Deactivates the sprite only once the shrink finishes, so it stays visible while scaling
    /// down.
    /// </summary>
    public void OcultarSpriteConEfecto(GameObject sprite)
    {
        // Escala el sprite desde el tamaño actual a cero en 0.5 segundos
        LeanTween.scale(sprite, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            // Desactiva el GameObject después de que la escala haya terminado
            sprite.SetActive(false);
        });
    }

    /// <summary>
    /// Grows the alert to 0.4 and shrinks it back, one second in all, then deactivates it; chaining
    /// through setOnComplete keeps the steps in order.
    /// </summary>
    public void MostrarYOcultarAlert(GameObject sprite)
    {
        Vector3 tamanhoActivado = new Vector3(0.4f, 0.4f, 0.4f); // Ajusta el tamaño deseado

        // Asegúrate de que el sprite comience con escala cero
        sprite.transform.localScale = Vector3.zero;
        sprite.SetActive(true);

        // Escala el sprite desde cero a tamanhoActivado y luego de vuelta a cero
        LeanTween.scale(sprite, tamanhoActivado, 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
        {
            LeanTween.scale(sprite, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                // Desactiva el GameObject después de que la escala haya terminado
                sprite.SetActive(false);
            });
        });
    }
    
}
