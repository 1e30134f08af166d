/*
 * Destroys this trigger tiempoAutodestruccion seconds after the player enters it; with the default
 * of 6, it is gone 6 s later.
 */
using UnityEngine;

public class destruir_Trigger : MonoBehaviour
{
   public float tiempoAutodestruccion = 6f;
   
    private void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.tag == "Player")
        {
            Invoke("destruir", tiempoAutodestruccion);
        }

    }

    void destruir()
    {
        Destroy(gameObject);

    }
}
