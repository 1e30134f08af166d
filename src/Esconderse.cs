/*
 * Hides the player inside areas tagged "Trinchera". Entering slows astral movement to 5, stops the
 * red radar from closing, turns off running, sets crouch and fades a volume in. Leaving restores
 * those values and fades the volume out. The component sits beside ThirdPersonChar, and
 * velocidadAux carries the saved speed from entry to exit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

public class Esconderse : MonoBehaviour
{
    ThirdPersonChar player;
    float velocidadAux;
    [SerializeField]
    Volume volEscondido;
    void Start()
    {
        player = GetComponent<ThirdPersonChar>();  
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Trinchera"))
        {
            // The speed is saved only while not already hidden, so overlapping trenches don't
            // replace the original with 5. For example, a speed of 12 entering two trenches keeps
            // 12 saved.
            if (!player.escondido)
                velocidadAux = player.velocidadAstral;
            player.velocidadAstral = 5;
            if (player.rad_rojo != null)
            {
                player.rad_rojo.velocidadCierre = 0;
            }
            
            player.puedeCorrer = false;
            player.escondido = true;
            player.anim.SetBool("crouch", true);
            StartCoroutine(TransitionVolumeWeight(0f, 1f, 0.5f));
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Trinchera"))
        {
            SalirDeEscondite();
         
            
        }
    }
    /// <summary>
    /// Public so other code can force the exit. It restores whatever velocidadAux holds, which is 0
    /// if no trench was entered first.
    /// </summary>
    public void SalirDeEscondite()
    {
        player.velocidadAstral = velocidadAux;
        if (player.rad_rojo != null)
        {
            player.rad_rojo.velocidadCierre = player.rad_rojo.velocidadCierreAux;
            player.rad_rojo.OcultarUIAtaque();
        }
        
        player.puedeCorrer = true;
        player.escondido = false;
        player.anim.SetBool("crouch", false);
        
        StartCoroutine(TransitionVolumeWeight(1f, 0f, 0.5f));
    }

    /// <summary>
    /// Lerps the weight over duration seconds; for example 0 to 1 over 0.5 s gives 0.5 at 0.25 s.
    /// The final frame's ratio stays below 1, so the assignment after the loop sets the exact end
    /// weight.
    /// </summary>
    IEnumerator TransitionVolumeWeight(float startWeight, float endWeight, float duration)
    {
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            volEscondido.weight = Mathf.Lerp(startWeight, endWeight, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }


        volEscondido.weight = endWeight;
    }
}
