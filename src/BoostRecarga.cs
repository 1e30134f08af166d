/*
 * When the player enters, sets rad_rojo's ScanDistance to 10, cancels its pending cerrarRadar
 * invoke, and plays the boost effect and sound. The pickup stays in place, so it fires on every
 * entry.
 */
using UnityEngine;

public class BoostRecarga : MonoBehaviour
{
    [SerializeField] ThirdPersonChar Player;

    private AudioManager audioManager;

    [SerializeField] UnityEngine.VFX.VisualEffect boostVFX;
    

    private void Start()
    {
        Player = FindObjectOfType<ThirdPersonChar>();
        audioManager = FindObjectOfType<AudioManager>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && Player.rad_rojo != null)
        {
            Player.rad_rojo.ScanDistance = 10;
            Player.rad_rojo.CancelInvoke("cerrarRadar");
            boostVFX.Play();
            audioManager.Play("boost");
        }
    }
}
