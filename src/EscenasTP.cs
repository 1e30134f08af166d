/*
 * Teleports the player to another scene through the cambioDeEscena found in Start, according to
 * flags set in the Inspector. When the player enters, every flag that is set acts in turn. It may
 * save a desert temple number as PlayerPosition, or load a puzzle, gift, fixed-index or named
 * scene. It may also update the Pradera, Bosque and CantidadRegalos keys and disable the player's
 * control through ControlDisable. KhilarTP and TeletransportarEscena load scenes by build index
 * when called directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class EscenasTP : MonoBehaviour
{
    [Header("Es un templo del desierto?")]
    [SerializeField] bool guardarPosicionDesierto;
    [Header("Nombre del templo que estamos resolviendo")]
    [SerializeField] string templo;

    [SerializeField] bool puzzle;
    [SerializeField] string nombrePuzzle;

    [SerializeField] bool regalo;
    [SerializeField] string nombreRegalo;
    [SerializeField] int cantidadRegalos;
    [SerializeField] bool pradera;
    [SerializeField] bool bosque;
    [SerializeField] bool prisma;
    [SerializeField] bool khilar;
    [SerializeField] bool mismaEscena;

    [Header("TELETRANSPORTAR CON NOMBRE")]
    [SerializeField] bool teletransportarConNombre;
    [SerializeField] string nombreEscena;

    cambioDeEscena sceneManager;

    void Start()
    {
        sceneManager = FindObjectOfType<cambioDeEscena>();
        PlayerPrefs.GetInt("Pradera");
        PlayerPrefs.GetInt("Bosque");
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            if(guardarPosicionDesierto)
            {
                // Only Templo01 to Templo04 map to PlayerPosition 1 to 4; any other name leaves
                // the saved value unchanged.
                if (templo == "Templo01")
                {
                    
                    PlayerPrefs.SetInt("PlayerPosition", 1);
                }
                if (templo == "Templo02")
                {
                    PlayerPrefs.SetInt("PlayerPosition", 2);
                }
                if (templo == "Templo03")
                {
                    PlayerPrefs.SetInt("PlayerPosition", 3);
                }
                if (templo == "Templo04")
                {
                    PlayerPrefs.SetInt("PlayerPosition", 4);
                }
            }          
            // These flags are separate ifs, not else-ifs, so setting more than one starts several
            // loads from a single entry.
            if(puzzle)
            {
                sceneManager.LoadLevelName(nombrePuzzle, false);
                other.GetComponent<ControlDisable>().DesactivarControl();
                AudioManager.instance.MusicaEntreEscenas("torii");               
            }
            if(regalo)
            {
                // The count is read, incremented and written back, so each entry adds one: a
                // stored 4 becomes 5.
                cantidadRegalos = PlayerPrefs.GetInt("CantidadRegalos") + 1;
                sceneManager.LoadLevelName(nombreRegalo, true);
                PlayerPrefs.SetInt("CantidadRegalos", cantidadRegalos);
            }
            if(prisma)
            {
                sceneManager.LoadLevelIndex(10);
            }
            // pradera and bosque both load build index 21 and differ only in which of Pradera and
            // Bosque is set to 1; khilar writes the same values as bosque.
            if(pradera)
            {
                sceneManager.LoadLevelIndex(21);
                PlayerPrefs.SetInt("Pradera", 1);
                PlayerPrefs.SetInt("Bosque", 0);
            }
            if(bosque)
            {
                sceneManager.LoadLevelIndex(21);
                PlayerPrefs.SetInt("Bosque", 1);
                PlayerPrefs.SetInt("Pradera", 0);
            }
            if(khilar)
            {
                sceneManager.LoadLevelIndex(21);
                PlayerPrefs.SetInt("Bosque", 1);
                PlayerPrefs.SetInt("Pradera", 0);
            }
            if(mismaEscena)
            {
                // Reloads the active scene through its own build index, restarting it.
                int buildIndex = SceneManager.GetActiveScene().buildIndex;
                other.GetComponent<ControlDisable>().DesactivarControl();
                sceneManager.LoadLevelIndex(buildIndex);
            }
            if(teletransportarConNombre)
            {
                other.GetComponent<ControlDisable>().DesactivarControl();
                sceneManager.LoadLevelName(nombreEscena, true);
                
            }
        }
    }
    public void KhilarTP()
    {
        sceneManager.LoadLevelIndex(26);
    }
    public void TeletransportarEscena(int numero)
    {
        sceneManager.LoadLevelIndex(numero);
    }
}
