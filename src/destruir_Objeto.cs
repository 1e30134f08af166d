/*
 * When the player enters, waits tiempoAutodestruccion seconds, then destroys every object in
 * Objetos along with this trigger.
 */
using UnityEngine;

public class destruir_Objeto : MonoBehaviour
{

    public float tiempoAutodestruccion = 6f;

    public GameObject[] Objetos;

    private void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.CompareTag("Player"))
        {
            
            // Invoke calls destruir by name, and each new entry before it fires queues another
            // call.
            Invoke("destruir", tiempoAutodestruccion);
        }

    }

    void destruir()
    {
        foreach(GameObject g in Objetos)
        {
            Destroy(g);
            Destroy(gameObject);
        }
        Destroy(gameObject);

    }
}
