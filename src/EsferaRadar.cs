/*
 * Runs a spherical scan radar for the player's astral mode. EntrarEnAstral switches the radar on:
 * it opens the sphere to its maximum size, shows the visuals and swaps the level's real objects
 * for astral ones. While the player is in astral mode and allowed to use it, FixedUpdate counts
 * tiempoScan down through repeated delayed cerrarRadar calls and then shrinks the sphere, sizing
 * the mesh and the two decals from that state. The sphere's trigger collider marks tagged objects,
 * enemies and focus targets as they enter, stay in or leave it. salirModoAstral reverses all of
 * this, and DevolverAstral allows astral mode again 0.3 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.VFX;

public class EsferaRadar : MonoBehaviour
{
    public Animator anim;
    public Animator astralAnim;
    [SerializeField] public float tiempoParaCerrarRadar = 3f;
    public float maxScanDistance;
    /// <summary>
    /// Countdown that cerrarRadar drains after the sphere opens; the UI decal is sized from it, and
    /// ScanDistance only starts to shrink once it reaches zero.
    /// </summary>
    private float tiempoScan;
    /// <summary>
    /// Keeps the inspector's maximum, because salirModoAstral overwrites maxScanDistance with 10
    /// and EntrarEnAstral restores it from here.
    /// </summary>
    [SerializeField] private float maxScanDistanceAux;
    public float ScanDistance = 1f;
    public float minScanDistance = 5f;
    public float velocidadApertura = 100f;
    public float velocidadCierre = 0.05f;
    public float velocidadCierreExit = 1.5f;

    /// <summary>
    /// Base closing speed captured in Start, restored on entry and by MaxearTiempo after exit has
    /// swapped in the faster rate.
    /// </summary>
    public float velocidadCierreAux;
    public bool _scanning;
    public ThirdPersonChar Player;
    public float maxRun = 25f;

    private Animator anim_shine;

    public Vector3 Vesfera;
    public GameObject esfera;
    public List<GameObject> cubos = new List<GameObject>();

    public Enemy enemy;
    public bool llegomax;

    public bool Poder;
    public bool ModoAgua;
    public bool Tormenta;

    PlayerLimits limits;

    public bool amarillo;
    public bool rojo;
    public bool azul;

    public float auxVelocidadCierreConMochila;
    public recargaRojo recarga;

    public bool restoEsfera;
    /// <summary>
    /// Latch for the Poder exit check: it is cleared once the sphere is larger than 0.3, so the
    /// exit coroutine starts only once per shrink.
    /// </summary>
    bool salio;

    bool esferaOn;

    public Volume PP;

    [SerializeField] public MeshRenderer sphere01;
    [SerializeField] public MeshRenderer sphere02;
    [SerializeField] private VisualEffect sphereVfx;

    [SerializeField] private recargaRojo[] moswigSpots;

    public bool cargoMax;
    bool particulas;

    [SerializeField] public DecalProjector decal;
    [SerializeField] public DecalProjector decalUI;
    private Vector3 decalSize;
    private Vector3 decalSizeUI;

    [Header("TUTORIAL")]
    [SerializeField] private bool tutorial;    
    private SeguirEnemigos seguirEnemigos;
    
    private LevelManager levelManager;
    private AgarrarCubos agarrarCubos;
    
    public List<GameObject> uvas;
    private int contadorHums;
    private bool mostroUI;
    /// <summary>
    /// Handle to the LevelManager coroutine started on exit, kept so the next entry can stop it.
    /// </summary>
    private Coroutine objetosRojos;

    private void Awake()
    {
        Player = FindObjectOfType<ThirdPersonChar>();
        // Cached for salirModoAstral, which clears every spot's usado flag on exit.
        moswigSpots = FindObjectsOfType<recargaRojo>();
    }

    void Start()
    {
        // Decals start at zero size, so nothing is projected before the first scan.
        decalSize = new Vector3(0, 0, 0);
        decalSizeUI = new Vector3(0, 0, 0);

        decal.size = decalSize;
        decalUI.size = decalSizeUI;
        
        seguirEnemigos = Player.GetComponent<SeguirEnemigos>();
        
        levelManager = FindObjectOfType<LevelManager>();
        
        // Cubes and physics objects are collected once here; objects tagged later are not added,
        // and ActivarCubos/DesactivarCubos expect each to have an Animator.
        GameObject[] arrayObjetosConTagCubo = GameObject.FindGameObjectsWithTag("Cubo");
        GameObject[] arrayObjetosConTagRigido = GameObject.FindGameObjectsWithTag("ObjetoFisico");
        cubos.AddRange(arrayObjetosConTagCubo);
        cubos.AddRange(arrayObjetosConTagRigido);

        cargoMax = false;

        if (PP != null) PP.enabled = false;

        anim = GetComponent<Animator>();
        llegomax = false;

        anim_shine = Player.GetComponent<Animator>();

        limits = Player.GetComponent<PlayerLimits>();


        // Exit speed is derived from the base closing speed: with the default 0.05 it becomes 1.5
        // units of ScanDistance per cerrarRadar call.
        velocidadCierreExit = velocidadCierre * 30;
        velocidadCierreAux = velocidadCierre;

        // Snapshot taken before any exit can lower maxScanDistance to 10.
        maxScanDistanceAux = maxScanDistance;

        tiempoScan = ScanDistance;

        sphere01.enabled = false;
        sphere02.enabled = false;
        
        sphereVfx.Stop();
        
        agarrarCubos = GetComponent<AgarrarCubos>();
        
        salio = true;

    }

    void FixedUpdate()
    {
        // Both flags must be set: puedeAstral is false from the start of salirModoAstral until
        // DevolverAstral runs, which freezes this update during the exit.
        if (!Player.enAstral)
            return;

        if (!Player.puedeAstral)
            return;


        if (Poder)
        {
            if (ScanDistance > 0.3f && Player.enAstral)
                salio = false;

            // Starts the exit when a Poder sphere has shrunk to 0.3 or less after having been
            // larger; salio = true prevents a second start on later steps.
            if (ScanDistance <= 0.3f && salio == false)
            {
                salio = true;
                particulas = true;
                StartCoroutine(salirModoAstral(particulas));
            }

        }



        // While _scanning is set (by EntrarEnAstral), the sphere jumps straight to full size and
        // the countdown is refilled.
        if (tiempoScan < maxScanDistance && _scanning == true)
        {
            ScanDistance = maxScanDistance;
            tiempoScan = ScanDistance;
            llegomax = false;
        }

        // After the jump above, this is true within the same step, so _scanning is cleared
        // immediately and llegomax latches.
        if (tiempoScan >= maxScanDistance)
        {
            llegomax = true;
            _scanning = false;
        }

        if (llegomax && !Player.recargando)
        {
            // Runs on every fixed step while llegomax holds and the player isn't recharging, so
            // many cerrarRadar calls are queued, each delayed by tiempoParaCerrarRadar;
            // salirModoAstral cancels the pending ones.
            Invoke("cerrarRadar", tiempoParaCerrarRadar);
        }

        // Animator levels by size: for example, 15 sets nivel1 only, 25 sets nivel2 only, and 30
        // sets nivel2 only; anything at or below 10 or above 30 clears both.
        if (ScanDistance <= 20 && ScanDistance > 10)
        {
            anim.SetBool("nivel1", true);
        }

        else
        {
            anim.SetBool("nivel1", false);
        }

        if (ScanDistance <= 30 && ScanDistance > 20)
        {
            anim.SetBool("nivel2", true);
        }

        else
        {
            anim.SetBool("nivel2", false);
        }

        // The clamp keeps the sphere between minScanDistance and maxScanDistance, so a
        // ScanDistance below the minimum is raised back to it on this step.
        ScanDistance = Mathf.Clamp(ScanDistance, minScanDistance, maxScanDistance);
        Vesfera.Set(ScanDistance, ScanDistance, ScanDistance);
        esfera.transform.localScale = Vesfera;

        // The decal gets the size computed on the previous step and then the new size is stored,
        // so it trails by one fixed step; a ScanDistance of 10 gives a 220-unit decal on the next
        // step.
        decal.size = decalSize;
        decalSize.Set(ScanDistance * 22, ScanDistance * 22, ScanDistance * 22);

        decalUI.size = decalSizeUI;
        // The UI decal follows the countdown rather than the sphere: a tiempoScan of 2 gives 44
        // units.
        decalSizeUI.Set(tiempoScan * 22, tiempoScan * 22, tiempoScan * 22);

    }

    /// <summary>
    /// Called through Invoke; each call takes velocidadCierre off the countdown, and once that is
    /// spent it shrinks ScanDistance by velocidadCierreExit. At the minimum it does nothing.
    /// </summary>
    public void cerrarRadar()
    {

        // Compared exactly with the minimum, which is the value the FixedUpdate clamp leaves
        // ScanDistance at.
        if (ScanDistance != minScanDistance)
        {
            tiempoScan -= 1 * velocidadCierre;

            if (tiempoScan <= 0)
            {
                ScanDistance -= velocidadCierreExit;
            }
        }
    }

    /// <summary>
    /// Completes in a single frame: every change is made before the only yield.
    /// </summary>
    public IEnumerator EntrarEnAstral()
    {
        anim.SetBool("nivel1", false);
        anim.SetBool("nivel2", false);
        Player.trailEffect.Play();
        decal.enabled = true;
        decalUI.enabled = true;
        sphere01.enabled = true;
        sphere02.enabled = true;
        sphereVfx.Play();
        // Restores the inspector maximum that a previous exit reduced to 10, then opens the sphere
        // fully.
        maxScanDistance = maxScanDistanceAux;
        ScanDistance = maxScanDistance;
        GetComponent<SphereCollider>().enabled = true;
        // Counts active spheres on the player; salirModoAstral decrements it only while rad_rojo
        // is still set.
        Player.cantidadEsferas++;
        Player.velocidadCorriendo = Player.velocidadCorriendoAux + 5;
        velocidadCierre = velocidadCierreAux;
        if (restoEsfera && !Poder)
        {
            restoEsfera = false;
        }

        if (PP != null) PP.enabled = true;

        Player.enAstral = true;
        Player.anim.SetBool("mochiFast", false);
        Player.shine_anim.SetBool("dash", false);
        Player.CameraController.SetBool("sprintCam", false);
        // Makes the next FixedUpdate reset the countdown to full and start the close timer.
        _scanning = true;
        
        ActivarObjetosAstrales();
        ActivarCubos();
        
        Player.CameraController.SetBool("farCam", true);
        anim_shine.SetBool("shine", true);
        // Registers this radar as the player's current red radar; LiberarRadar clears it on exit.
        Player.rad_rojo = this;
        AudioManager.instance.Play("radar");

        yield return null;
    }

    public void SalirAstralExplotando()
    {
        // Passes the particulas field, which is set only by the Poder exit path in FixedUpdate.
        StartCoroutine(salirModoAstral(particulas));
    }

    public IEnumerator salirModoAstral(bool particulas)
    { 
        // Blocks FixedUpdate, and so further closing or exit checks, until DevolverAstral sets
        // this back.
        Player.puedeAstral = false;
        salio = true;
        Vesfera.Set(0, 0, 0);
        decalSize.Set(0, 0, 0);
        decalSizeUI.Set(0, 0, 0);
        ScanDistance = 0;
        // The lowered maximum stays until EntrarEnAstral restores maxScanDistanceAux.
        maxScanDistance = 10;
        if(Player.radares.Count > 0)
        {
            for (int i = 0; i < Player.radares.Count; i++)
            {
                // Also closes every other radar registered on the player, not just this one.
                Player.radares[i].CerrarEsferas();
                Player.radares[i].SalirDeLaEsfera();
            }
        }
        Player.seguirEnemigos.transform.localScale = new Vector3(1, 1, 1);
        Player.seguirEnemigos.SetActive(false);
        
        if (tutorial)
            GetComponent<TutorialComponente>().CerrarTutorial();
        
        cargoMax = false;
        // Every recharge spot becomes usable again; null entries (destroyed spots) are skipped.
        foreach (var spot in moswigSpots)
        {
            if(spot != null)
                spot.usado = false;
        }


        Player.anim.SetBool("sprinting", false);
        decal.enabled = false;
        decalUI.enabled = false;
        sphere01.enabled = false;
        sphere02.enabled = false;
        sphereVfx.Stop();
        Player.trailEffect.Stop();
        GetComponent<SphereCollider>().enabled = false;
        if (PP != null)
            PP.enabled = false;

        // The current radar is dropped only for a non-Poder sphere when the count is already zero.
        if (Player.rad_actual != null && !Poder && Player.cantidadEsferas == 0)
            Player.rad_actual = null;

        // Must run before LiberarRadar below: once rad_rojo is null, the sphere count would no
        // longer be decremented.
        if (Player.rad_rojo != null)
            Player.cantidadEsferas--;

        Player.enAstral = false;
        anim_shine.SetBool("shine", false);
        Player.CameraController.SetBool("farCam", false);
        Player.velocidadCorriendo = Player.velocidadCorriendoAux;
        Player.velocidadCaminando = 6;
        
        DesactivarObjetosAstrales();
        DesactivarCubos();
        // Runs on this component, so it stops if this GameObject is disabled.
        StartCoroutine(agarrarCubos.SacarDelAstral());
        
        if (uvas != null)
        {
            foreach (var item in uvas)
            {
                // Destroys each listed object and then empties the list, so a later exit doesn't
                // touch destroyed entries.
                Destroy(item);
            }
            uvas.Clear();
        }

        // Any further closing uses the fast exit rate until the next entry or MaxearTiempo
        // restores the base rate.
        velocidadCierre = velocidadCierreExit;
        // Drops every cerrarRadar call that FixedUpdate queued.
        CancelInvoke("cerrarRadar");
        
        LiberarRadar();
        // A 0.3-second gap before astral mode can be used again.
        Invoke("DevolverAstral",0.3f);

        yield return null;
    }


    public void LiberarRadar()
    {
        Player.rad_rojo = null;
    }

    void DevolverAstral()
    {
        Player.puedeAstral = true;
    }

    void ActivarObjetosAstrales()
    {
        if (levelManager != null)
        {
            foreach (var obj in levelManager.objetosAstrales)
            {
                if (obj != null)
                    obj.SetActive(true);
            }

            foreach (var objReal in levelManager.objetosReales)
            {
                if (objReal != null)
                    objReal.SetActive(false);
            }
            // Stops the red-object sequence that the previous exit started, so it cannot turn
            // objects on while astral objects are showing.
            if (objetosRojos != null)
                StopCoroutine(objetosRojos);
        }
    }

    void DesactivarObjetosAstrales()
    {
        if (levelManager != null)
        {
            foreach (var obj in levelManager.objetosAstrales)
            {
                if (obj != null)
                    obj.SetActive(false);
            }

            foreach (var objReal in levelManager.objetosReales)
            {
                if (objReal != null)
                    objReal.SetActive(true);
            }
            // Started on this component, and the handle is saved for ActivarObjetosAstrales to
            // stop.
            objetosRojos = StartCoroutine(levelManager.ActivarObjetosRojos());
        }
    }
    
    void DesactivarCubos()
    {
        foreach (var cubo in cubos)
        {
            cubo.GetComponent<Animator>().SetBool("Astral", false);
        }
    }

    void ActivarCubos()
    {
        foreach (var cubo in cubos)
        {
            cubo.GetComponent<Animator>().SetBool("Astral", true);
        }
    }

    /// <summary>
    /// Refills the countdown to the current maximum, and resets the player's red radar to its base
    /// closing speed, which undoes the faster rate set on exit.
    /// </summary>
    public void MaxearTiempo()
    {
        tiempoScan = maxScanDistance;
        if (Player.rad_rojo != null)
        {
            Player.rad_rojo.velocidadCierre = Player.rad_rojo.velocidadCierreAux;
        }
    }
    
    /// <summary>
    /// Acts only on a vulnerable Hum, found in the collider's parents; mostroUI then stops
    /// OnTriggerStay from repeating the tween each physics step.
    /// </summary>
    private void MostrarUIAtaque(Collider other)
    {
        if (other.GetComponentInParent<Hum>().vulnerable)
        {
            mostroUI = true;
            AudioManager.instance.Play("focus");
            Player.seguirEnemigos.SetActive(true);
            Player.seguirEnemigos.GetComponent<SeguirEnemigos>().enemyToFollow = other.transform;
            // Elastic scale-in to half size; OcultarUIAtaque puts the scale back to 1, so each
            // tween starts from the same size.
            LeanTween.scale(Player.seguirEnemigos, new Vector3(0.5f, 0.5f, 0.5f), 0.5f).setEase(LeanTweenType.easeInElastic);
            Player.GetComponent<Atacar>().target = other.gameObject;
            Player.GetComponent<Atacar>().targetFocused = true;
        }
    }
    
    public void OcultarUIAtaque()
    {
        // Skipped while the attack is moving, so a target in use is not cleared mid-attack.
        if (!Player.GetComponent<Atacar>().isMoving)
        {
            mostroUI = false;
            Player.seguirEnemigos.transform.localScale = new Vector3(1, 1, 1);
            Player.seguirEnemigos.SetActive(false);
            Player.GetComponent<Atacar>().target = null;
            Player.GetComponent<Atacar>().targetFocused = false;
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        // Red objects are marked as scanned only when this sphere has the rojo flag.
        if (other.gameObject.tag == "Rojo" && rojo)
        {
            if (other.gameObject.GetComponent<Animator>() != null)
            {
                other.gameObject.GetComponent<Animator>().SetBool("escaneado", true);
            }
        }

        if (azul)
        {
            if (Player.enAstral)
            {
                if (other.gameObject.tag == "Azul")
                {
                    // Blue objects entering during astral mode play their sound, show their first
                    // child and clear escaneado on both; OnTriggerExit sets escaneado back to
                    // true.
                    other.GetComponentInChildren<AudioSource>().Play();
                    if (other.transform.childCount > 0)
                    {
                        other.gameObject.transform.GetChild(0).gameObject.SetActive(true);

                        if (other.gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>() != null)
                        {
                            other.gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>().SetBool("escaneado", false);
                        }

                        if (other.gameObject.GetComponent<Animator>() != null)
                        {
                            other.gameObject.GetComponent<Animator>().SetBool("escaneado", false);
                        }
                    }

                }
            }
        }

        if (other.gameObject.tag == "Enemy")
        {
            enemy = other.gameObject.GetComponent<Enemy>();
            // Every enemy entering is flagged as in astral; it is also flagged as in red only for
            // a rojo sphere.
            enemy.enAstral = true;

            if(rojo == true)
                enemy.enRojo = true;

        }
        
        if (other.gameObject.tag == "Focus")
        {
            // A focus target counts and shows the attack UI only while the player is hidden;
            // otherwise any shown UI is hidden.
            if (Player.escondido)
            {
                contadorHums++;
                MostrarUIAtaque(other);
            }
            else
            {
                OcultarUIAtaque();
            }
            
            if (tutorial)
            {
                if(other.GetComponentInParent<Hum>().vulnerable)
                    GetComponent<TutorialComponente>().AbrirTutorial();
            }
        }
        
        if (other.gameObject.CompareTag("Cubo") && tutorial && Player.enAstral)
        {
            other.GetComponent<TutorialComponente>()?.AbrirTutorial();
        }

        if (other.gameObject.tag == "Destructible" && rojo)
        {
            // Only a rojo sphere marks destructibles for destruction.
            other.gameObject.GetComponent<Destructibles>().destruir = true;
        }


    }

    private void OnTriggerStay(Collider other)
    {
        // Keeps the first child of blue or red objects switched on for as long as they stay
        // inside, provided that child has an Animator.
        if((other.gameObject.tag == "Azul" && azul) || (other.gameObject.tag == "Rojo" && rojo))
        {
            if (other.transform.childCount > 0)
            {
                if (other.gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>() != null)
                {
                    var childAnimator = other.gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>();
    
                    other.gameObject.transform.GetChild(0).gameObject.SetActive(true);
    
    
                    if (other.gameObject.tag == "Azul" && azul)
                    {
                        childAnimator.SetBool("escaneado", false);
                    }
    
                }
            }
        }
        
        // Covers a player who becomes hidden while the target is already inside, since
        // OnTriggerEnter fired earlier.
        if (other.gameObject.tag == "Focus" && Player.escondido)
        {
            if (!mostroUI)
            {
                MostrarUIAtaque(other);
            }

        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (amarillo)
        {

            if (other.gameObject.tag == "Amarillo")
            {
                // Stored in the public astralAnim field, which is overwritten by each yellow
                // object that leaves.
                astralAnim = other.GetComponent<Animator>();

                astralAnim.SetBool("escaneado", false);
            }
        }

        if (azul)
        {
            if (other.gameObject.tag == "Azul")
            {
                // The reverse of the enter branch: sound again, then escaneado is set back to true
                // on the child and the object.
                other.GetComponentInChildren<AudioSource>().Play();
                if (other.transform.childCount > 0)
                {
                    

                    if (other.gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>() != null)
                    {
                        other.gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>().SetBool("escaneado", true);
                    }

                    if (other.gameObject.GetComponent<Animator>() != null)
                    {
                        other.gameObject.GetComponent<Animator>().SetBool("escaneado", true);
                    }

                }

            }

        }

        if (other.gameObject.tag == "Enemy")
        {

            enemy = other.GetComponent<Enemy>();
            // A rojo sphere clears only enRojo and leaves enAstral set; any other sphere clears
            // only enAstral.
            if (!rojo)
            {
                enemy.enAstral = false;
            }
            else
            {
                enemy.enRojo = false;
            }

        }
        
        if (other.gameObject.tag == "Focus")
        {
            OcultarUIAtaque();
            if (tutorial)
            {
                GetComponent<TutorialComponente>().CerrarTutorial();
            }
        }

        if (other.gameObject.CompareTag("Cubo") && tutorial && Player.enAstral)
        {
            other.GetComponent<TutorialComponente>()?.CerrarTutorial();
        }
        
        // Any object leaving a small non-Poder sphere (15 or less) replays the flicker animation.
        if(ScanDistance <= 15 && Poder == false)
        {
            anim.Play("Prisma_esfera_flickr");
        }
    }
}
