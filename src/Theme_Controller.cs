/*
 * Plays an area theme when the player enters. The first entry starts it. After that, each entry or
 * exit schedules a 4 s fade, up to 0.2 or down to 0, that begins after 2 s and cancels the
 * opposite pending one. The music is never stopped.
 */
using System.Collections;
using UnityEngine;

public class Theme_Controller : MonoBehaviour
{
    [SerializeField] private string themeString;
    private bool playing;
    public bool heather;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (!playing)
            {
                AudioManager.instance.Play(themeString);
                playing = true;
            }


            // Stopping by name works because both coroutines were started by name. It cancels only
            // the 2 s wait, not a fade already handed to AudioManager.
            StopCoroutine("pararMusica");
            StartCoroutine("reproducirMusica");
        }
    }


    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && playing)
        {
            StopCoroutine("reproducirMusica");
            StartCoroutine("pararMusica");
        }

        // This check sits outside the tag test, so any collider that leaves schedules destruction
        // in 5 s.
        if (heather)
        {
            Invoke("destruir", 5);
        }
    }

    public IEnumerator pararMusica()
    {
        yield return new WaitForSeconds(2);
        AudioManager.instance.fadeAudio(themeString, 4, 0f);
    }
    IEnumerator reproducirMusica()
    {
        yield return new WaitForSeconds(2);
        AudioManager.instance.fadeAudio(themeString, 4, 0.2f);
    }

    void destruir()
    {
        Destroy(this.gameObject);
    }
}
