/*
 * Keeps one persistent sound manager. The first instance becomes the static instance and survives
 * scene loads, and later copies destroy themselves. Each Sound gets its own AudioSource configured
 * from its settings. Every public method looks a sound up by name and acts on its source, logging
 * a warning and doing nothing when the name is missing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;
    public static AudioManager instance;

    void Awake()
    {
        if (instance == null)

            instance = this;

        else

        {

            Destroy(gameObject);
            // Returning here stops a duplicate from adding AudioSources to an object that is
            // already being destroyed.
            return;

        }

        DontDestroyOnLoad(gameObject);

        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
            s.source.outputAudioMixerGroup = s.mixerGroup;
        }
    }

    public void Play(string name)
    {
        // Array.Find returns the first match, so any later sounds with the same name are never
        // reached.
        Sound s = System.Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {

            Debug.LogWarning("Sonido: " + name + "no encontrado en el array!");
            return;
        }
        s.source.Play();
    }

    //Metodo Play para aplicar Delay
    public void PlayConDelay(string name, int delay)
    {
        Sound s = System.Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sonido: " + name + "no encontrado en el array!");
            return;
        }
        // PlayDelayed takes seconds, so delay is a whole number of seconds.
        s.source.PlayDelayed(delay);
    }

    public void StopPlaying(string sound)
    {
        Sound s = System.Array.Find(sounds, item => item.name == sound);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + sound + " not found!");
            return;
        }
        // Restoring the configured volume and pitch undoes any fade or cambiarPitch before the
        // next Play.
        s.source.volume = s.volume;
        s.source.pitch = s.pitch;

        s.source.Stop();
    }


    public void fadeAudio(string name, float duration, float targetVolume)
    {

        Sound s = System.Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sonido: " + name + "no encontrado en el array!");
            return;
        }

        // The fade runs on this persistent object, so it continues across scene loads.
        StartCoroutine(FadeAudioSource.StartFade(s.source, duration, targetVolume));
    }

    /// <summary>
    /// Stopping first also resets the volume. The theme then plays for about 5 s and fades to
    /// silence over 4 s without being stopped.
    /// </summary>
    private IEnumerator PlayMusicaConFadeOut(string nombre)
    {
        StopPlaying(nombre);
        yield return new WaitForSeconds(0.3f);
        Play(nombre);
        yield return new WaitForSeconds(5f);
        fadeAudio(nombre, 4f, 0f);
    }

    public void MusicaEntreEscenas(string nombre)
    {
        StartCoroutine(PlayMusicaConFadeOut(nombre));
    }

    public void cambiarPitch(string name, float pitch)
    {
        Sound s = System.Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sonido: " + name + "no encontrado en el array!");
            return;
        }
        s.source.pitch = pitch;
    }
}
