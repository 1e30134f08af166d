/*
 * Mutes Audio when any collider enters, whatever its tag, and unmutes it tiempoParaSacarMute
 * seconds later.
 */
using UnityEngine;

public class mute_Audio : MonoBehaviour
{
    public AudioSource Audio;

    public float tiempoParaSacarMute = 3f;

    private void OnTriggerEnter(Collider other)
    {
        Audio.mute = true;

        Invoke("UnMute", tiempoParaSacarMute);
    }

    void UnMute()
    {
        Audio.mute = false;
    }
}
