/*
 * Switches dialogue between English and Spanish. It enables the DialogueTrigger and the collider
 * on one tagged set of objects and disables them on the other, based on the lenguaje value in
 * PlayerPrefs. The choice is applied in Start and, when menu is set, every frame, so a change from
 * SetLanguage shows at once.
 */
using UnityEngine;

public class LenguajePrefs : MonoBehaviour
{
    public bool menu;
    [SerializeField] private GameObject[] español;
    [SerializeField] private GameObject[] english;

    public int numeroDebug;

    void Awake()
    {

        // Falls back to a tag lookup when an array is null or left empty.
        if (english == null || english.Length == 0)
        {
            english = GameObject.FindGameObjectsWithTag("english");
        }

        if (español == null || español.Length == 0)
        {
            español = GameObject.FindGameObjectsWithTag("español");
        }

        // targetFrameRate only takes effect with vSyncCount at 0, so both are set together.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        cambioDeLenguaje();
        // Mirrors the stored value for inspection only.
        numeroDebug = PlayerPrefs.GetInt("lenguaje");
    }

    void Update()
    {
        if(menu)
        {
            cambioDeLenguaje();
        }
    }

    public void SetLanguage(int languageIndex)
    {
        PlayerPrefs.SetInt("lenguaje", languageIndex);
    }

    public void cambioDeLenguaje()
    {
        // 0, which is also the value when the key is unset, selects English and 1 selects Spanish.
        // Any other value changes nothing.
        if (PlayerPrefs.GetInt("lenguaje") == 0)
        {
            print("inglés");

            // Cambiar el texto de los objetos en inglés
            foreach (GameObject obj in english)
            {
                // Every object in both arrays must carry a DialogueTrigger.
                DialogueTrigger dialogueTrigger = obj.GetComponent<DialogueTrigger>();
                dialogueTrigger.enabled = true;

                // Objects flagged dialogoMemoria keep their collider state; only their trigger is
                // toggled.
                if (!dialogueTrigger.dialogoMemoria)
                {
                    if (obj.GetComponent<Collider>() != null)
                    {
                        obj.GetComponent<Collider>().enabled = true;
                    }
                }
            }

            // Ocultar el texto de los objetos en español
            foreach (GameObject obj in español)
            {
                DialogueTrigger dialogueTrigger = obj.GetComponent<DialogueTrigger>();
                dialogueTrigger.enabled = false;

                if (!dialogueTrigger.dialogoMemoria)
                {
                    if (obj.GetComponent<Collider>() != null)
                    {
                        obj.GetComponent<Collider>().enabled = false;
                    }
                }
            }

        }
        if (PlayerPrefs.GetInt("lenguaje") == 1)
        {
            print("español");

            // Ocultar el texto de los objetos en inglés
            foreach (GameObject obj in english)
            {
                DialogueTrigger dialogueTrigger = obj.GetComponent<DialogueTrigger>();
                dialogueTrigger.enabled = false;

                if (!dialogueTrigger.dialogoMemoria)
                {
                    if (obj.GetComponent<Collider>() != null)
                    {
                        obj.GetComponent<Collider>().enabled = false;
                    }
                }

            }

            // Cambiar el texto de los objetos en español
            foreach (GameObject obj in español)
            {
                DialogueTrigger dialogueTrigger = obj.GetComponent<DialogueTrigger>();
                dialogueTrigger.enabled = true;

                if (!dialogueTrigger.dialogoMemoria)
                {
                    if (obj.GetComponent<Collider>() != null)
                    {
                        obj.GetComponent<Collider>().enabled = true;
                    }
                }
            }
        }

    }
}
