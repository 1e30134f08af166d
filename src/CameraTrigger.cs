/*
 * While the player is inside this trigger, the view goes to the chosen virtual camera by raising
 * its priority, because the main camera's Cinemachine brain follows the live camera with the
 * highest priority; the priority is dropped again on exit.
 */
using Cinemachine;
using UnityEngine;

public class CameraTrigger : MonoBehaviour
{
    public CinemachineVirtualCamera targetCamera; // Referencia a la cámara virtual que queremos activar
    private CinemachineBrain cinemachineBrain; // Referencia al CinemachineBrain de la cámara principal

    void Start()
    {
        // Obtener el CinemachineBrain de la cámara principal
        cinemachineBrain = Camera.main.GetComponent<CinemachineBrain>();
    }

    void OnTriggerEnter(Collider other)
    {
        // Verificar si el objeto que ha entrado en el trigger es el jugador
        if (other.CompareTag("Player"))
        {
            // Cambiar la prioridad de la cámara para activarla
            // Activar la cámara específica
            targetCamera.Priority = 1000; // Un valor alto para asegurarse de que esta cámara tenga prioridad
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Verificar si el objeto que ha salido del trigger es el jugador
        if (other.CompareTag("Player"))
        {
            // Restaurar la prioridad de la cámara para desactivarla
            // Desactivar la cámara específica
            targetCamera.Priority = 0; // Un valor bajo para desactivar la cámara
        }
    }
}
