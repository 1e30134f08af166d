/*
 * Changes scene when the player enters. A non-astral entry without escenaConNombre loads the next
 * level. Otherwise a named scene loads, chosen from PlayerPrefs progress. The cambio flag lets
 * this happen only once in the object's lifetime.
 */
using UnityEngine;

public class Trigger_Escena : MonoBehaviour
{
    private cambioDeEscena sceneManager;
    [SerializeField]
    bool escenaConNombre;
    [SerializeField]
    string nombreEscena;
    [SerializeField]
    string nombreEscenaFinalCompleto;
    bool cambio;
    void Start()
    {
        sceneManager = FindObjectOfType<cambioDeEscena>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && !cambio)
        {
            // cambio turns true before loading, so any later entry is ignored.
            cambio = !cambio;

            // An astral player falls through to the named-scene branch even when escenaConNombre
            // is false.
            if (!escenaConNombre && !other.GetComponent<ThirdPersonChar>().enAstral)
            {
                sceneManager.LoadNextLevel();
            }
            else
            {
                // With nivel5 set and no saved PlayerPosition, the plain named scene loads and
                // "Tunel" is stored. This makes the branch a one-time path.
                if(other.GetComponent<PositionManager>().nivel5 && PlayerPrefs.GetString("PlayerPosition") == "")
                {
                    sceneManager.LoadLevelNameNoAsync(nombreEscena, true);
                    PlayerPrefs.SetString("PlayerPosition", "Tunel");
                }
                else
                {
                    // The alternate scene needs both thresholds; for example, 14 memories with 29
                    // fragments still loads nombreEscena.
                    if (PlayerPrefs.GetInt("MemoriasGlobal") >= 14 && PlayerPrefs.GetInt("CantidadFragmentosTotal") >= 30)
                    {
                        sceneManager.LoadLevelNameNoAsync(nombreEscenaFinalCompleto, true);
                        
                    }
                    else
                    {
                        sceneManager.LoadLevelNameNoAsync(nombreEscena, true);
                    }
                }
              

            }
        }
    }

}
