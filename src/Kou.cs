/*
 * Tracks the Kou quest stage in the saved "QuestKou" preference and makes usable only the dialogue
 * whose index equals that stage.
 */
using UnityEngine;

public class Kou : MonoBehaviour
{
    [SerializeField] private GameObject[] dialogos;



    void OnTriggerEnter(Collider other) {

        if (other.gameObject.CompareTag("Player"))
        {
            if(PlayerPrefs.GetInt("CantidadMemoriasRecolectadasBosque") >= 6 && 
            PlayerPrefs.GetInt("QuestKou") != 2)
            {
                PlayerPrefs.SetInt("QuestKou",2);
            }

            // This runs after the stage-2 check, so once the stage is 2 it is never lowered back
            // to 1.
            if(dialogos[0].GetComponentInChildren<DialogueTrigger>().seUsoLaConversacion &&
            PlayerPrefs.GetInt("QuestKou") < 1)
            {
                PlayerPrefs.SetInt("QuestKou",1);
            }
        }

    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && PlayerPrefs.GetInt("CartaKou") == 1){
            PlayerPrefs.SetInt("QuestKou", 3);
        }
        
        // Runs for any collider staying in the trigger. With QuestKou at 1, only dialogos[1] is
        // usable, and a stage with no matching index disables them all. A missing key reads as 0,
        // so dialogos[0] starts out usable.
        for (int i = 0; i < dialogos.Length; i++) {
            
            if(PlayerPrefs.GetInt("QuestKou") != i)
            {
                dialogos[i].GetComponentInChildren<DialogueTrigger>().puedeUsarEstaConversacion = false;
            }else
            {
                dialogos[i].GetComponentInChildren<DialogueTrigger>().puedeUsarEstaConversacion = true;
            }
        }

    }
}
