/*
 * On Awake, starts the manager's 'title' sound and requests a fade to 0.2 over zero seconds.
 */
using UnityEngine;

public class PlayTheme : MonoBehaviour
{
    void Awake()
    {
        FindObjectOfType<AudioManager>().Play("title");
        FindObjectOfType<AudioManager>().fadeAudio("title", 0, 0.2f);
    }
}
