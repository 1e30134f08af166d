/*
 * Keeps one instance alive across scene loads, and later copies destroy themselves.
 */
using UnityEngine;

public class FrameRate : MonoBehaviour
{
    public static FrameRate instance;


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        // Vsync is turned off because it would override targetFrameRate; duplicates still run
        // these two lines before they are destroyed.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
    }


}
