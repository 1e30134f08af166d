/*
 * Handles a collectible fragment whose collected state is stored in PlayerPrefs. Awake fixes a
 * persistent ID. Start removes the object if that ID is already marked collected, then starts an
 * idle spin. The player's trigger runs a coroutine that updates the player, the total and
 * per-level counters, the collected flag, the UI and an achievement check, then animates the mesh
 * away and destroys the object. ActivarEmision and DesactivarEmision switch a glow through a
 * MaterialPropertyBlock, and Radar also calls them as its spheres open and close.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.VFX;

public class FragmentoMemoria : MonoBehaviour
{
    [SerializeField]
    private ThirdPersonChar player;
    [SerializeField]
    private VisualEffect vfxExplosion, vfxFragmento;
    [SerializeField]
    private GameObject mesh;
    /// <summary>
    /// Set after the first player contact so that another overlapping trigger does not start a
    /// second pickup.
    /// </summary>
    private bool entro;
    private Renderer renderer;
    private MaterialPropertyBlock propertyBlock;

    /// <summary>
    /// Suffix of the saved collected-flag key; Awake fills it in when it is left empty in the
    /// inspector.
    /// </summary>
    public string fragmentoID; 
    private LevelManager levelManager;
    private CollectableManager collectableManager;

    private void Awake()
    {
        if (string.IsNullOrEmpty(fragmentoID))
        {
            // Reuses the GUID saved under this object's position text, or creates one, so an
            // unassigned fragment keeps its ID across sessions while it stays in place; fragments
            // whose positions print the same share one ID.
            fragmentoID = PlayerPrefs.GetString("ID" + transform.position, System.Guid.NewGuid().ToString());
            PlayerPrefs.SetString("ID" + transform.position, fragmentoID);
        }
    }

    void Start()
    {
        player = FindObjectOfType<ThirdPersonChar>();
        levelManager = FindObjectOfType<LevelManager>();
        collectableManager = FindObjectOfType<CollectableManager>();

        // Destroy takes effect at the end of the frame, so the setup below still runs for an
        // already-collected fragment.
        if (EsFragmentoRecolectado())
        {
            Destroy(gameObject); 
        }
        print(EsFragmentoRecolectado());


        renderer = mesh.GetComponent<Renderer>();
        propertyBlock = new MaterialPropertyBlock();
        renderer.GetPropertyBlock(propertyBlock);
        LeanTween.rotateAround(mesh, Vector3.up, 360, 2).setLoopClamp();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !entro)
        {
            TomarFragmento();
            entro = true;
        }

        
    }

    private void LogroFragmentos()
    {
        // This runs right after the total was incremented, so a total going from 69 to 70 on this
        // pickup unlocks the achievement; with no Steam instance nothing happens.
        if (PlayerPrefs.GetInt("CantidadFragmentosTotal") >= 70)
        {
            if (SteamIntegration.Instance != null)
            {
                SteamIntegration.Instance.UnlockAchievement("LOGRO_ANILLOS");
            }
            
        }
    }

    public void TomarFragmento()
    {
        StartCoroutine(FragmentoCoroutine());
    }

    bool EsFragmentoRecolectado()
    {
        return PlayerPrefs.GetInt("FragmentoRecolectado" + fragmentoID, 0) == 1;
    }



    IEnumerator FragmentoCoroutine()
    {
        player.ActivarUIPantallaInstantaneamente();

        vfxFragmento.Stop();

        AudioManager.instance.Play("anillo");

        player.cantidadFragmentosTotal++;
        PlayerPrefs.SetInt("CantidadFragmentosTotal", PlayerPrefs.GetInt("CantidadFragmentosTotal") + 1);
        // Only the first true level flag in this order gets the per-level increment; if none is
        // set, only the total and the collected flag change.
        if (levelManager.Nivel1)
        {
            PlayerPrefs.SetInt("CantidadFragmentosNivel1", PlayerPrefs.GetInt("CantidadFragmentosNivel1") + 1);
        }
        else if (levelManager.Nivel2)
        {
            PlayerPrefs.SetInt("CantidadFragmentosNivel2", PlayerPrefs.GetInt("CantidadFragmentosNivel2") + 1);
        }
        else if (levelManager.Nivel3)
        {
            PlayerPrefs.SetInt("CantidadFragmentosNivel3", PlayerPrefs.GetInt("CantidadFragmentosNivel3") + 1);
        }
        else if (levelManager.Nivel5)
        {
            PlayerPrefs.SetInt("CantidadFragmentosNivel5", PlayerPrefs.GetInt("CantidadFragmentosNivel5") + 1);
        }
        else if (levelManager.Nivel0)
        {
            PlayerPrefs.SetInt("CantidadFragmentosNivel0", PlayerPrefs.GetInt("CantidadFragmentosNivel0") + 1);
        }
        PlayerPrefs.SetInt("FragmentoRecolectado" + fragmentoID, 1);
        collectableManager.ActualizarFragmentosUI();
        LogroFragmentos();

        // Short pause after all saving is done, before the glow and fly-away animation.
        yield return new WaitForSeconds(0.1f);

        ActivarEmision();

        LeanTween.rotateAround(mesh, Vector3.up, 360, 1f).setLoopClamp();
        // Rises 6 units above the root's height while shrinking to zero over the same half second;
        // the whole object is destroyed when the scale tween completes.
        LeanTween.moveY(mesh, transform.position.y + 6, 0.5f);
        LeanTween.scale(mesh, Vector3.zero, 0.5f)
            .setEase(LeanTweenType.easeInOutQuad)  
            .setOnComplete(() =>
            {
                Destroy(gameObject);
            });
    }

    public void ActivarEmision()
    {
        // Creates the block lazily so this works even while propertyBlock is still unset.
        if (propertyBlock == null)
        {
            propertyBlock = new MaterialPropertyBlock();
        }

        renderer.GetPropertyBlock(propertyBlock);
        // Color.white times 10 puts 10 in every channel, alpha included; the block overrides only
        // this renderer.
        propertyBlock.SetColor("_EmissiveColor", Color.white * 10);
        renderer.SetPropertyBlock(propertyBlock);
        // Reading renderer.material gives this renderer its own material instance, so the keyword
        // is not set on the shared asset.
        renderer.material.EnableKeyword("_EMISSION");
    }

    public void DesactivarEmision()
    {
        renderer.GetPropertyBlock(propertyBlock);
        // Multiplying by zero gives an all-zero colour, which turns the glow off while the keyword
        // stays enabled.
        propertyBlock.SetColor("_EmissiveColor", Color.white * 0);
        renderer.SetPropertyBlock(propertyBlock);
        renderer.material.EnableKeyword("_EMISSION");
    }




}
