/*
 * Stores 1 under the PlayerPrefs key NombreMoswig when the player enters the trigger or
 * RegistrarID is called. At Start, a stored 1 hides the object; no save coroutine is started here.
 */
using UnityEngine;

public class DialogoMoswigID : MonoBehaviour
{
    public string NombreMoswig;
    [SerializeField] int valorMoswig;
  
    void Start()
    {
        if (PlayerPrefs.GetInt(NombreMoswig) == 1)
        {
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            valorMoswig = 1;

            PlayerPrefs.SetInt(NombreMoswig, valorMoswig);
        }
    }

    public void RegistrarID()
    {
        valorMoswig = 1;

        PlayerPrefs.SetInt(NombreMoswig, valorMoswig);
    }
}
