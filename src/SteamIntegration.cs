/*
 * Persistent singleton that starts Steam at Awake and unlocks achievements by name. Instance stays
 * null when Steam does not start, and the callers check for null and log.
 */
using UnityEngine;
using Steamworks;

public class SteamIntegration : MonoBehaviour
{
    public static SteamIntegration Instance;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        if (!SteamAPI.Init())
        {
            Debug.LogWarning("Steam no se pudo iniciar");
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void UnlockAchievement(string nombre)
    {
        SteamUserStats.SetAchievement(nombre);
        SteamUserStats.StoreStats();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            SteamAPI.Shutdown();
            Instance = null;
        }
    }
}
