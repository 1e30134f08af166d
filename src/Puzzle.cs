/*
 * Clears a puzzle once it is solved, marks its prism as solved and reveals the astrum object.
 * Start does this at once when PlayerPrefs holds 1 under cartaID, while DesactivarPuzzleSignal
 * updates the prism right away and waits one scaled second before revealing and destroying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class Puzzle : MonoBehaviour
{
    public GameObject elementos;
    public string cartaID;
    public recargaRojo prisma;

    public GameObject astrum;

    void Start()
    {
        if (PlayerPrefs.GetInt(cartaID) == 1)
        {
            DestruirPuzzle();
        }
    }
    void DestruirPuzzle()
    {
        if (elementos != null)
        {
            Destroy(elementos);
        }

        // The flag is set before PuzzleResuelto runs, and recargaRojo's Update and trigger
        // handlers then return early.
        prisma.puzzleResuelto = true;
        prisma.PuzzleResuelto();

        if (astrum != null)
        {
            astrum.SetActive(true);
        }
    }

    public void DesactivarPuzzleSignal()
    {
        StartCoroutine(DesactivarPuzzle());
    }

    IEnumerator DesactivarPuzzle()
    {
        prisma.puzzleResuelto = true;
        prisma.PuzzleResuelto();

        // Scaled seconds, so this delay does not finish while timeScale is 0.
        yield return new WaitForSeconds(1);

        if (astrum != null)
        {
            astrum.SetActive(true);
        }

        if (elementos != null)
        {
            Destroy(elementos);
        }
    }
}
