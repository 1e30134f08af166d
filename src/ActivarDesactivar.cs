/*
 * Switches scene objects on or off as a collider tagged Player enters or leaves the trigger.
 * Entering turns on everything in Activar and turns off everything in Desactivar. Leaving can
 * destroy the trigger's own GameObject and turn off the DesactivarAlSalir objects, each controlled
 * by its own flag, so entering alone never undoes anything.
 */
using UnityEngine;

public class ActivarDesactivar : MonoBehaviour
{
    [SerializeField] private GameObject[] Activar;
    [SerializeField] private GameObject[] Desactivar;
    [SerializeField] private GameObject[] DesactivarAlSalir;
    [SerializeField] private bool destruirTriggerAlSalir;
    [SerializeField] private bool desactivarAlSalir;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (Activar != null)
            {
                foreach (GameObject a in Activar)
                {
                    a.SetActive(true);
                }
            }
            if (Desactivar != null)
            {
                foreach (GameObject d in Desactivar)
                {
                    d.SetActive(false);
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (destruirTriggerAlSalir == true)
            {
                // Destroy is deferred to the end of the frame, so the DesactivarAlSalir loop below
                // still runs in this call.
                Destroy(this.gameObject);
            }
            if (desactivarAlSalir == true)
            {
                foreach (GameObject d in DesactivarAlSalir)
                {
                    d.SetActive(false);
                }
            }
        }
    }
}
