/*
 * Plays a random footstep clip chosen by the tag of whatever the player's ground ray hit. It uses
 * the AudioSource on this object and the ThirdPersonChar found in the scene during Awake.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Footsteps : MonoBehaviour
{
    [SerializeField] AudioClip[] stoneClips;
    [SerializeField] AudioClip[] mudClips;
    [SerializeField] AudioClip[] waterClips;
    [SerializeField] AudioClip[] grassClips;
    private AudioSource audioSource;
    private TerrainDetector terrainDetector;
    public ThirdPersonChar Player;

    void Awake()
    {
        //Sonido de footsteps, que se reproduce para distintos tipos de terrenos en StepCycle
        audioSource = GetComponent<AudioSource>();
        Player = FindObjectOfType<ThirdPersonChar>();
    }

    private void Step()
    {
        //Si está caminando con un agua, tierra o terreno común bajo sus pies, el script se asegura de reproducir un sonido acorde a la superficie
        if (Player.HitRay.collider != null && Player.GetComponent<CharacterController>().enabled == true && !Player.playerTimelinePlaying)
        {
            // The tag Terrain picks stone clips and Agua picks water clips, both at pitch 0.8;
            // every other tag falls through to mud clips at pitch 0.5. Random.Range with int
            // bounds excludes the upper bound, so the index stays inside the array, but an empty
            // array throws.
            if(Player.HitRay.collider.tag == "Terrain")
            {
                AudioClip clip = stoneClips[Random.Range(0, stoneClips.Length)];
                audioSource.PlayOneShot(clip);
                audioSource.pitch = 0.8f;
            }
            else if (Player.HitRay.collider.tag == "Agua")
            {
                AudioClip clip = waterClips[Random.Range(0, waterClips.Length)];
                audioSource.PlayOneShot(clip);
                audioSource.pitch = 0.8f;
            }
            else
            {
                AudioClip clip = mudClips[Random.Range(0, mudClips.Length)];
                audioSource.PlayOneShot(clip);
                audioSource.pitch = 0.5f;
            }
        }
    }
}
