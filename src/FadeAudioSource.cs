/*
 * Fades an AudioSource's volume linearly from its current value to the target over duration
 * seconds. Lerp clamps the last step onto the target, and a duration of zero changes nothing.
 */
using System.Collections;
using UnityEngine;

public static class FadeAudioSource
{
    public static IEnumerator StartFade(AudioSource audioSource, float duration, float targetVolume)
    {
        float currentTime = 0;
        float start = audioSource.volume;

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(start, targetVolume, currentTime / duration);

            yield return null;

        }

    }
}
