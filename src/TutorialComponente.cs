/*
 * Holds one hint's keyboard and gamepad sprites and the action that dismisses it, and hands itself
 * to the scene's TutoManager to show or hide. Player entry and exit open and close the hint,
 * unless this object also carries EsferaRadar. Timeline signals can call AbrirTutoSignal directly,
 * while AbrirTutorial opens the hint only when the player is hidden, or in astral form if
 * soloAstral is set.
 */
using UnityEngine;

public class TutorialComponente : MonoBehaviour
{
    public GameObject SpriteTutoTeclado;
    public GameObject SpriteTutoJoy;
    public AccionType accionType;
    bool objetoTutorial = false;
    TutoManager tutoManager;
    ThirdPersonChar player;
    [SerializeField] private bool soloAstral;
    // Start is called before the first frame update
    void Start()
    {
        // Both sprites start at zero scale, so neither shows until TutoManager scales one up.
        SpriteTutoTeclado.GetComponent<Transform>().localScale = new Vector3(0, 0, 0);
        SpriteTutoJoy.GetComponent<Transform>().localScale = new Vector3(0, 0, 0);
        tutoManager = FindObjectOfType<TutoManager>();
        player = FindObjectOfType<ThirdPersonChar>();
    }

    public void AbrirTutorial()
    {
        if (!soloAstral)
        {
            if (player.escondido)
            {
                tutoManager.tutorial = this;
                tutoManager.AbrirTutorial();
            }
        }
        else
        {
            if (player.enAstral)
            {
                tutoManager.tutorial = this;
                tutoManager.AbrirTutorial();
            }
        }
    }

    public void AbrirTutoSignal()
    {
        tutoManager.tutorial = this;
        tutoManager.AbrirTutorial();
    }

    public void CerrarTutorial()
    {
        tutoManager.CerrarTutorial();
        tutoManager.tutorial = null;
    }



    private void OnTriggerEnter(Collider other)
    {
        if(GetComponent<EsferaRadar>()==null)
        {
            if (other.CompareTag("Player"))
            {
                // A hint the manager already holds blocks this one, so among overlapping zones
                // only the first one entered shows its hint.
                if (tutoManager.tutorial == null)
                {
                    if(objetoTutorial == false)
                    {
                        tutoManager.tutorial = this;
                        tutoManager.AbrirTutorial();
                    }
                    
                }
            }
        }
        
    }

    private void OnTriggerExit(Collider other)
    {
        if (GetComponent<EsferaRadar>() == null)
        {
            if (other.CompareTag("Player"))
            {
                // Exit closes and clears the hint only when the manager holds this zone's own.
                if(objetoTutorial == false && tutoManager.tutorial == this)
                {
                    tutoManager.CerrarTutorial();
                    tutoManager.tutorial = null;
                }
                
                
            }
        }
    }
}
