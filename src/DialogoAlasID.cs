/*
 * Records a one-time event by storing 1 under the PlayerPrefs key NombreAla, then asks
 * LevelManager to run its Saving coroutine. Either the player entering the trigger or a call to
 * RegistrarID stores the value. At Start, a stored 1 deactivates the object so it does not appear
 * again.
 */
using UnityEngine;

public class DialogoAlasID : MonoBehaviour
{
    public string NombreAla;
    [SerializeField] int valor;

    [SerializeField] LevelManager levelManager;
   
    void Start()
    {
        levelManager = FindObjectOfType<LevelManager>();
        if (PlayerPrefs.GetInt(NombreAla) == 1)
        {
            gameObject.SetActive(false);           
        }
    }
   
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            valor = 1;
            PlayerPrefs.SetInt(NombreAla, valor);

            levelManager.StartCoroutine("Saving");
        }
    }

    public void RegistrarID()
    {
        valor = 1;
        PlayerPrefs.SetInt(NombreAla, valor);
        levelManager.StartCoroutine("Saving");
    }
}
