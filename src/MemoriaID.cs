/*
 * Marks a memory collectible as found in PlayerPrefs and counts it in MemoriasGlobal. Start hides
 * the object if its key is already 1. The player touching its trigger, or a call to RegistrarID,
 * stores the key and, if it was not stored yet, adds one to the global count; both then check
 * the all-memories achievement, and RegistrarID the other Steam achievements too.
 */
using UnityEngine;

public class MemoriaID : MonoBehaviour
{
    public string NombreMemoria;
    public int valorMemoria;

    private ThirdPersonChar Player;

    // Start is called before the first frame update
    void Start()
    {
        // Unset keys read as 0, so a memory stays visible until it has been stored once.
        if (PlayerPrefs.GetInt(NombreMemoria) == 1)
        {
            gameObject.SetActive(false);
        }

        Player = FindObjectOfType<ThirdPersonChar>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            bool yaRegistrada = PlayerPrefs.GetInt(NombreMemoria) == 1;
            other.GetComponent<ThirdPersonChar>();
            valorMemoria = 1;
            PlayerPrefs.SetInt(NombreMemoria, valorMemoria);
            if (!yaRegistrada)
                PlayerPrefs.SetInt("MemoriasGlobal", PlayerPrefs.GetInt("MemoriasGlobal") + 1);
            if (SteamIntegration.Instance != null && PlayerPrefs.GetInt("MemoriasGlobal") >= 19)
                SteamIntegration.Instance.UnlockAchievement("ALL_MEMORIES");
        }
    }

    public void RegistrarID()
    {
        bool yaRegistrada = PlayerPrefs.GetInt(NombreMemoria) == 1;
        valorMemoria = 1;
        PlayerPrefs.SetInt(NombreMemoria, valorMemoria);
        if (!yaRegistrada)
            PlayerPrefs.SetInt("MemoriasGlobal", PlayerPrefs.GetInt("MemoriasGlobal") + 1);
        
        if (SteamIntegration.Instance != null)
        {
            // Any count of 19 or more fires it, so a count that went past 19 elsewhere still
            // unlocks it.
            if (PlayerPrefs.GetInt("MemoriasGlobal") >= 19)
            {
                SteamIntegration.Instance.UnlockAchievement("ALL_MEMORIES");
            }

            // These checks run on every registration, so an achievement whose flag was set earlier
            // unlocks at the next memory registered.
            if (PlayerPrefs.GetInt("Collector") == 1)
            {
                SteamIntegration.Instance.UnlockAchievement("COLLECTOR");
            }

            if (PlayerPrefs.GetInt("CartaKou") == 1)
            {
                SteamIntegration.Instance.UnlockAchievement("KOU");
            }

            if (PlayerPrefs.GetInt("Mano") == 1)
            {
                SteamIntegration.Instance.UnlockAchievement("FIRST_MEMORY");
            }
        }
        else
        {
            // Without SteamIntegration the preferences are still written; only the achievements
            // are skipped.
            Debug.LogWarning("NO ESTÁ LA INTEGRACIÓN DE STEAM");
        }
    }
}
