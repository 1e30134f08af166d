/*
 * Chooses which of four dialogue triggers is active from a quest stage stored in PlayerPrefs under
 * nombreQuest, and advances that stage once a dialogue ends. BuscarDialogo turns off every trigger
 * and then turns on one; BuscarDialogoAlFinal moves the stage forward and turns this object's
 * sphere trigger back on, so the next entry picks again.
 */
using UnityEngine;

public class Quest : MonoBehaviour
{
    /*
     * 2 = más después de la pregunta del coleccionable 
     * 1 = Refugio > pregunta
     * 0 = primer diálogo de Kriptos
     * 
    */

    [SerializeField] int cantidadObjetivoMemorias;
    [SerializeField] string nombreQuest, nombreMemorias;
    /// <summary>
    /// Needs at least four entries, each with a BoxCollider; indices 0 to 3 are used directly.
    /// </summary>
    [SerializeField] DialogueTrigger[] dialogos;
    DialogueManager dm;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            BuscarDialogo();
        }
    }

    public void BuscarDialogo()
    {
        //primero
        if(PlayerPrefs.GetInt(nombreQuest) == 2)
        {
            DesactivarDialogos();
            dialogos[3].enabled = true;
            dialogos[3].GetComponent<BoxCollider>().enabled = true;
            return;
        }
        else if (PlayerPrefs.GetInt(nombreQuest) == 1)
        {
            // Example: with a target of 3 and 2 memories stored, stage 1 turns on dialogos[1];
            // with 3 or more it turns on dialogos[2].
            if (PlayerPrefs.GetInt(nombreMemorias) >= cantidadObjetivoMemorias)
            {
                DesactivarDialogos();
                dialogos[2].enabled = true;
                dialogos[2].GetComponent<BoxCollider>().enabled = true;
                return;
            }
            else
            {
                DesactivarDialogos();
                dialogos[1].enabled = true;
                dialogos[1].GetComponent<BoxCollider>().enabled = true;
                return;
            }
        }
        else if(PlayerPrefs.GetInt(nombreQuest) == 0)
        {
            DesactivarDialogos();
            dialogos[0].enabled = true;
            dialogos[0].GetComponent<BoxCollider>().enabled = true;
        }

        // Only stage 0, or a stage value outside 0 to 2, reaches this line; stages 1 and 2 return
        // earlier and leave the sphere trigger on.
        GetComponent<SphereCollider>().enabled = false;
    }

    public void BuscarDialogoAlFinal()
    {
        // Stage 1 moves to 2 only when the memory target is met; otherwise it stays at 1.
        if(PlayerPrefs.GetInt(nombreQuest) == 1 && PlayerPrefs.GetInt(nombreMemorias) >= cantidadObjetivoMemorias)
        {
            PlayerPrefs.SetInt(nombreQuest, 2);
        }
        else if(PlayerPrefs.GetInt(nombreQuest) == 0)
        {
            PlayerPrefs.SetInt(nombreQuest, 1);
        }

        GetComponent<SphereCollider>().enabled = true;
    }

    public void DesactivarDialogos()
    {
        foreach(DialogueTrigger d in dialogos)
        {
            d.enabled = false;
            d.GetComponent<BoxCollider>().enabled = false;
        }
    }
}
