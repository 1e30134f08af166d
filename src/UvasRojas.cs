/*
 * Adds itself to the uvas list of the first EsferaRadar found at Start. When the player touches
 * it, it maxes the red radar's time and destroys itself.
 */
using UnityEngine;

public class UvasRojas : MonoBehaviour
{
    EsferaRadar esferaRadar;
    private void Start()
    {
        esferaRadar=FindObjectOfType<EsferaRadar>();
        esferaRadar.uvas.Add(gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            other.GetComponent<ThirdPersonChar>().rad_rojo.MaxearTiempo();
            Destroy(gameObject);
        }
    }
}
