/*
 * Test helper run from Awake: when debug is ticked, it writes a fixed wing count to saved
 * preferences, sets the player's Simbolo, stops PositionManager when desactivarPosiciónInicio is
 * ticked and hides the listed timeline and dialogue objects.
 */
using UnityEngine;

public class LevelDebug : MonoBehaviour
{
    [SerializeField] private bool debug;
    
    [Header("Objetos a Desactivar (Timelines / Diálogos)")]
    [SerializeField] private GameObject[] desactivarObjetos;
    
    [Header("Parámetros del jugador.")]
    [SerializeField] private ThirdPersonChar player;
    [SerializeField] private int cantidadAlasDebug;
    [SerializeField] private int cantidadMemoriasDebug;
    [SerializeField] private bool desactivarPosiciónInicio;
    
    private void Awake()
    {
        if (debug)
        {
            Debug.LogWarning("--- DEBUGGER ESTÁ ACTIVADO ---");
            // Overwrites the saved global wing count that LevelManager reads.
            PlayerPrefs.SetInt("AlasGlobal", cantidadAlasDebug);
            player.Simbolo = cantidadMemoriasDebug;  
            if (desactivarPosiciónInicio)
            {
                player.GetComponent<PositionManager>().enabled = false;  
            }
            
            foreach (var objeto in desactivarObjetos)
            {
                objeto.SetActive(false);
            }
        }
    }
}
