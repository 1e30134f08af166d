/*
 * Makes the dialogue text of the DialogueManager on this object tremble while enabled: every frame
 * the text moves a random amount around its resting place. Disabled, the text goes back still.
 * DialogueTrigger enables it for the red-eyes dialogue and DialogueManager disables it at its end.
 */
using UnityEngine;
using TMPro;

public class TextoTiembla : MonoBehaviour
{
    public float intensidad = 2f;
    private TextMeshProUGUI texto;
    private Vector3 posicionOriginal;

    private void OnEnable()
    {
        texto = GetComponent<DialogueManager>().dialogueText;
        posicionOriginal = texto.transform.localPosition;
    }

    private void Update()
    {
        texto.transform.localPosition = posicionOriginal + (Vector3)(Random.insideUnitCircle * intensidad);
    }

    private void OnDisable()
    {
        texto.transform.localPosition = posicionOriginal;
    }
}
