/*
 * When the player enters with at least 10 global memories, hides the conversation object. If
 * neither the "Kublin" nor the "CartaKublin" flag is set, it also plays the Kublin timeline and
 * records its memory ID.
 */
using UnityEngine;

public class Kublin : MonoBehaviour
{   
     
    [SerializeField] private LevelManager levelManager;
    [SerializeField] private GameObject desactivarConversacion;
    

   void Start()
    {
        
        // Replaces any LevelManager assigned in the Inspector.
        levelManager = FindObjectOfType<LevelManager>();
        
        
       
    }

    

   void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.CompareTag("Player") && PlayerPrefs.GetInt("MemoriasGlobal") >= 10)
        {   
            desactivarConversacion.SetActive(false);
            if(PlayerPrefs.GetInt("Kublin") == 0 && PlayerPrefs.GetInt("CartaKublin") == 0)
                {
                    levelManager.timelineKublin.GetComponentInChildren<activar_Timeline>().timeline.Play();
                    levelManager.timelineKublin.GetComponentInChildren<MemoriaID>().RegistrarID();
                    // Marks the timeline as played, so later entries only hide the conversation.
                    PlayerPrefs.SetInt("Kublin", 1);
                }
            


        }

    }


   





}
