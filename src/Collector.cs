/*
 * Tracks the memory side quest in the PlayerPrefs key "TheCollector" from trigger contact with the
 * player. Entering raises a stage below 2 to 2 once 7 or more desert memories are counted, then
 * stage 1 if the first dialogue was used. While the player stays inside, Update raises a stage
 * below 3 to 3 each frame when the "Collector" pref equals 1.
 */
using UnityEngine;

public class Collector : MonoBehaviour
{
    //Se usa para guardar el estado de la quest de memorias
    //0 No hablo con npc
    //1 Hablo con npc the collector
    //2 recolectó 7 o mas memorias sin hablar con npc the collector
    //3 Hablo con npc the collector + recolecto 7 o mas memorias
    //4 Trajo todas las memorias entre los recolectados + hablo con npc the collector



    [SerializeField] GameObject[] dialogos;
    bool entro;
    void Update()
    {
        SeguimientoQuest();
    }

    void SeguimientoQuest() {
        
        if (entro && (PlayerPrefs.GetInt("Collector" ) == 1) && PlayerPrefs.GetInt("TheCollector") < 3) {
            PlayerPrefs.SetInt("TheCollector",3);
        }
    }





    private void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.CompareTag("Player"))
        {

            entro = true;

            
            if (PlayerPrefs.GetInt("CantidadMemoriasRecolectadasDesierto") >= 7 && PlayerPrefs.GetInt("TheCollector") < 2)
                PlayerPrefs.SetInt("TheCollector", 2);

            // Needs a DialogueTrigger under dialogos[0]; only a stage below 1 is raised here, so a
            // 2 written just above is kept.
            if (dialogos[0].GetComponentInChildren<DialogueTrigger>().seUsoLaConversacion) {
                if (PlayerPrefs.GetInt("TheCollector") < 1) {
                    PlayerPrefs.SetInt("TheCollector", 1);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        

        if (other.gameObject.CompareTag("Player"))
        {
            entro = false;
        }


    }

  


}
