/*
 * Drives a growing sphere that puts the player into an astral state. Entering the trigger
 * registers the sphere in the player's radares list and count, and the first entry runs
 * EntrarEnAstral. Update then grows ScanDistance toward maxScanDistance and mirrors it onto the
 * transform scale and a decal. Blue spheres shrink again through cerrarRadar, while other spheres
 * jump to the minimum. Trigger enter, stay and exit mark tagged objects, enemies, destructibles
 * and fragments. Leaving calls CerrarRadares, which closes every registered sphere and restores
 * the player once the count allows.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.VFX;

public class Radar : MonoBehaviour
{

    [SerializeField] public float tiempoParaCerrarRadar = 3;
    [SerializeField] float maxScanDistanceAux;

    /// <summary>
    /// Current radius; it is clamped each frame to the range minScanDistance to maxScanDistance and
    /// used as the uniform local scale.
    /// </summary>
    public float ScanDistance = 1;
    public float maxScanDistance;
    public float minScanDistance = 5;
    /// <summary>
    /// velocidadApertura is growth per second, but the closing speeds are subtracted once per
    /// cerrarRadar call, not scaled by frame time. velocidadCierreAux keeps the starting closing
    /// speed so EntrarEnAstral can restore it after CerrarEsferas has switched to
    /// velocidadCierreExit.
    /// </summary>
    public float velocidadApertura = 100, velocidadCierre = 0.05f, velocidadCierreExit = 1.5f, velocidadCierreAux;
    public bool _scanning;

    ThirdPersonChar Player;
    Animator anim_shine;

    Vector3 Vesfera;
    public Enemy enemy;

    /// <summary>
    /// Set when the radius reaches the maximum; only the growth branch clears it, so it stays set
    /// while the sphere closes.
    /// </summary>
    bool llegomax;

    public bool Poder;

    public bool rojo;
    public bool azul;

    bool poderActivo;
    bool sono;

    public float auxVelocidadCierreConMochila;
    public bool restoEsfera;



    [SerializeField]
    DecalProjector decal;
    Vector3 decalSize;

    FragmentoMemoria[] fragmentos;

    /// <summary>
    /// Limits EntrarEnAstral to one run per stay; SalirDeLaEsfera clears it.
    /// </summary>
    bool entro;
    private void Awake()
    {
        Player = FindObjectOfType<ThirdPersonChar>();
    }

    void Start()
    {
        decalSize = new Vector3(85, 85, 85);
        decal.size = decalSize;
        sono = false;
        poderActivo = false;
        llegomax = false;
        anim_shine = Player.GetComponent<Animator>();
        // Overrides the inspector value, so CerrarEsferas closes at 45 unless the field is changed
        // after Start.
        velocidadCierreExit = 45;
        velocidadCierreAux = this.velocidadCierre;
        this.maxScanDistanceAux = this.maxScanDistance;
        decal.enabled = false;
        // Cached once; fragments collected later become destroyed entries, hence the null check in
        // CerrarRadares.
        fragmentos = FindObjectsOfType<FragmentoMemoria>();
    }

    public void LiberarRadar()
    {
        // Destroys the player's instantiated sphere and clears its red radar reference; this
        // sphere's own state is left as it is.
        Destroy(Player.esferaInstantiated);
        Player.rad_rojo = null;
    }

    void Update()
    {
        // Example: with velocidadApertura 100 at 50 fps, the radius grows 2 units a frame, so
        // going from 5 to a maximum of 45 takes about 20 frames.
        if (ScanDistance <= maxScanDistance && _scanning)
        {
            ScanDistance += Time.deltaTime * velocidadApertura;
            llegomax = false;
        }
        if (ScanDistance >= maxScanDistance)
        {
            llegomax = true;
            _scanning = false;
        }
        if (azul)
        {
            // Once fully open, a blue sphere calls cerrarRadar every frame in two cases:
            // velocidadCierre equals auxVelocidadCierreConMochila with no recharge, or Poder is
            // off. Under Poder with a different speed it goes through Invoke instead. Each call
            // removes velocidadCierre, so at 0.05 a drop of 40 units takes 800 frames.
            if (llegomax)
            {
                if (this.velocidadCierre == this.auxVelocidadCierreConMochila && !Player.recargando)
                {
                    cerrarRadar();
                }
                else
                {
                    if (!Poder)
                        this.cerrarRadar();
                }

                if (this.velocidadCierre != this.auxVelocidadCierreConMochila && Poder)
                {
                    if (!Player.recargando)
                    {
                        Invoke("cerrarRadar", 0);
                    }
                }

            }
        }


        if (ScanDistance < 10 || ScanDistance == minScanDistance)
        {
            sono = false;
        }

        // The clamp removes the overshoot of the last growth step and keeps closing steps from
        // going below the minimum.
        ScanDistance = Mathf.Clamp(ScanDistance, minScanDistance, maxScanDistance);

        Vesfera.Set(ScanDistance, ScanDistance, ScanDistance);
        transform.localScale = Vesfera;
        // decal.size is assigned before decalSize is recomputed, so the decal shows the previous
        // frame's radius; a radius of 5 gives 110 per axis on the next frame.
        decal.size = decalSize;
        decalSize.Set(ScanDistance * 22f, ScanDistance * 22f, ScanDistance * 22f);
    }

    public void cerrarRadar()
    {

        // Does nothing once at the minimum. Clearing _scanning stops Update from growing the
        // sphere again.
        if (ScanDistance != minScanDistance)
        {
            if (!sono && ScanDistance > 10)
            {
                sono = true;
            }

            if (azul)
            {
                ScanDistance -= 1 * velocidadCierre;

            }
            else
            {
                ScanDistance = minScanDistance;
            }
            _scanning = false;
        }
    }

    void EntrarEnAstral()
    {

        AudioManager.instance.Play("radar");


        Player.CameraController.SetBool("farCam", true);

        // Poder spheres and red spheres do not become the player's current radar.
        if (!Poder && !rojo)
        {
            Player.rad_actual = this;
        }

        if (anim_shine != null)
        {
            anim_shine.SetBool("shine", true);
        }

        // Running speed goes 5 above its base value; SalirDeLaEsfera restores it once no spheres
        // remain.
        Player.velocidadCorriendo = Player.velocidadCorriendoAux + 5;
        _scanning = true;
        velocidadCierre = velocidadCierreAux;





        if (restoEsfera && !Poder)
        {
            restoEsfera = false;
        }


        if (azul)
        {
            Player.rad_azul = this;
        }



        Player.enAstral = true;
    }



    private void OnTriggerEnter(Collider other)
    {
        // Registration and the count increment happen on every qualifying entry, before the entro
        // check, which matches the decrement CerrarRadares makes on each exit.
        if (other.CompareTag("Player") && Player.puedeCaminar && !poderActivo)
        {
            Player.radares.Add(this);
            Player.cantidadEsferas++;
            decal.enabled = true;

            if (entro)
            {
                return;
            }
            entro = true;

            EntrarEnAstral();
        }
        if (other.CompareTag("AnimadoAstral"))
        {
            other.GetComponent<Animator>().enabled = true;
        }
        if (other.gameObject.tag == "Rojo" && rojo)
        {
            if (other.gameObject.GetComponent<Animator>() != null)
            {
                other.gameObject.GetComponent<Animator>().SetBool("escaneado", true);
            }

        }
        if (azul)
        {
            // Entering a blue sphere reveals the first child and clears escaneado on it and on the
            // object; OnTriggerExit sets escaneado back to true and plays the child's sound.
            if (Player.enAstral && other.gameObject.tag == "Azul")
            {
                other.GetComponentInChildren<AudioSource>();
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

        if (other.gameObject.tag == "Enemy")
        {
            enemy = other.gameObject.GetComponent<Enemy>();
            enemy.enAstral = true;
            if (rojo)
            {
                enemy.enRojo = true;
            }


        }
        if (other.gameObject.tag == "Destructible")
        {
            if (rojo)
            {
                other.gameObject.GetComponent<Destructibles>().destruir = true;
            }
        }

        if (other.CompareTag("Fragmento"))
        {
            other.GetComponent<FragmentoMemoria>().ActivarEmision();

        }
    }




    private void OnTriggerStay(Collider other)
    {
        // Repeated on every physics step so that the first child stays active while the tagged
        // object remains inside.
        if ((other.gameObject.tag == "Azul" && azul) || (other.gameObject.tag == "Rojo" && rojo))
        {
            if (other.transform.childCount > 0)
            {
                if (other.gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>() != null)
                {
                    var anim = other.gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>();
                    other.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                    if (other.gameObject.tag == "Azul" && azul)
                    {
                        anim.SetBool("escaneado", false);
                    }

                }
            }
        }



    }


    public void SalirDeLaEsfera()
    {

        // Clearing entro lets the next entry run EntrarEnAstral again.
        entro = false;

        Player.anim.SetBool("sprinting", false);

        if (Player.rad_actual != null && azul)
        {
            // rad_actual is cleared only once no spheres are counted, whereas rad_azul is cleared
            // whenever a blue sphere is exited this way.
            if (Player.cantidadEsferas == 0)
            {
                Player.rad_actual = null;
            }
            Player.rad_azul = null;

        }

        if (Player.rad_actual != null && !Poder && Player.cantidadEsferas == 0)
        {
            Player.rad_actual = null;
        }


        // Restores the player only when cantidadEsferas is zero, and sets walking speed to a fixed
        // 6.
        if (Player.cantidadEsferas == 0)
        {
            Player.enAstral = false;

            if (anim_shine != null)
            {
                anim_shine.SetBool("shine", false);
            }

            Player.CameraController.SetBool("farCam", false);



            Player.velocidadCorriendo = Player.velocidadCorriendoAux;
            Player.velocidadCaminando = 6f;
        }

    }

    public void CerrarEsferas()
    {
        // Switches to the exit speed and takes one closing step; for a blue sphere that had fully
        // opened, Update keeps closing it at this speed each frame.
        velocidadCierre = velocidadCierreExit;

        cerrarRadar();

    }


    public void DesactivarEsfera()
    {
        // ActivarEsfera re-enables only the collider, leaving the renderer and the decal off.
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<SphereCollider>().enabled = false;
        decal.enabled = false; 
    }

    public void ActivarEsfera()
    {
        GetComponent<SphereCollider>().enabled = true;
        
    }




    public void CerrarRadares()
    {
        // Example: with three overlapping spheres, leaving one drops the count to 2 and returns;
        // leaving another drops it to 1 and closes everything.
        Player.cantidadEsferas--;
        
        if (Player.cantidadEsferas >= 2)
        {
            return;
        }
        decal.enabled = false;

        if (Player.cuboActual != null)
        {
            Player.cuboActual.DevolverPosicionCubo();
        }


        // Every registered sphere, this one included, is shrunk and runs its exit handling.
        for (int i = 0; i < Player.radares.Count; i++)
        {


            Player.radares[i].CerrarEsferas();
            Player.radares[i].SalirDeLaEsfera();
        }

        // Outside water, the player leaves the astral state directly; in water, the Torii teleport
        // runs as a coroutine on this sphere, so it ends if this sphere is destroyed.
        if (!Player.enAgua)
        {
                Player.SalirAstralSinExplotar();
        }
        else
        {
            StartCoroutine(Player.ToriiTP());
        }



        if (fragmentos != null)
        {
            foreach (FragmentoMemoria fragmento in fragmentos)
            {
                if (fragmento != null)
                {
                    fragmento.DesactivarEmision();
                }
            }
        }
        
        
        
        

        
    }





    private void OnTriggerExit(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            CerrarRadares();
        }

        if (other.CompareTag("AnimadoAstral"))
        {
            other.GetComponent<Animator>().enabled = false;
        }
        // Only non-blue spheres send a leaving cube back to its position.
        if (other.CompareTag("Cubo") && !azul)
        {
            other.GetComponent<Cubo>().DevolverPosicionCubo();

        }

        if (azul)
        {
            
            if (other.CompareTag("Azul"))
            {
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

        if (other.CompareTag("Enemy"))
        {
            enemy = other.GetComponent<Enemy>();

            // Non-red spheres clear the enemy's astral flag; red spheres clear only the red flag.
            if (!rojo)
            {
                enemy.enAstral = false;
            }
            else
            {
                enemy.enRojo = false;
            }


        }

        if (other.CompareTag("Hum"))
        {
            // A Hum leaving the sphere is destroyed only while fewer than three spheres are
            // counted.
            if (Player.cantidadEsferas < 3)
            {
                other.GetComponent<Hum>().Destruir();
            }

        }

        if (other.CompareTag("Fragmento"))
        {
            other.GetComponent<FragmentoMemoria>().DesactivarEmision();
        }


    }



    void ContarYDestruirPoder()
    {
        Destroy(this.gameObject);
    }




}
