/*
 * Fades out the AudioSource on the object tagged Musica once StartFadeout is called. Volume drops
 * by deltaTime/fadeOutTime each frame, so with fadeOutTime 2 a volume of 0.6 reaches zero in 1.2
 * s. At zero the source is stopped and destroyed, and this component then removes itself, as it
 * also does when no tagged source exists.
 */
using UnityEngine;

public class FadeOutAudio : MonoBehaviour
{
    public float fadeOutTime = 2f;
    public AudioSource audioSource;
    bool isFadingOut;

    private void Start()
    {
        if (GameObject.FindWithTag("Musica"))
        {
            audioSource = GameObject.FindWithTag("Musica").GetComponent<AudioSource>();
        }
    }
    public void StartFadeout()
    {
        isFadingOut = true;
    }

    private void Update()
    {
        if (audioSource != null)
        {
            if (isFadingOut)
            {
                audioSource.volume -= Time.deltaTime / fadeOutTime;
                if (audioSource.volume <= 0)
                {
                    // Detén la reproducción de música y destruye el AudioSource
                    audioSource.Stop();
                    Destroy(audioSource);
                }
            }
        }
        else
        {
            Destroy(this);
        }
    }
}
