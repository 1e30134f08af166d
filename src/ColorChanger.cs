/*
 * While the player walks, this sets the HDRP camera background to a random opaque colour, then
 * waits tiempoCambioDeColores seconds before another change is allowed, so colours change at that
 * interval rather than every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

public class ColorChanger : MonoBehaviour
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private  ThirdPersonChar player;
    private bool comenzoCoroutine;
    [SerializeField]
    private float tiempoCambioDeColores = 1.5f;

    void Start()
    {
        cam = Camera.main;

        player = FindObjectOfType<ThirdPersonChar>();

        comenzoCoroutine = false;
    }

    private void Update()
    {
        if(player.isWalking && !comenzoCoroutine)
        {
            // The flag is set before the coroutine starts so that Update launches no second
            // coroutine during the wait.
            comenzoCoroutine = true;
            StartCoroutine(CambiarColorCamara());
        }
    }

    IEnumerator CambiarColorCamara()
    {
        HDAdditionalCameraData  camData = cam.GetComponent<HDAdditionalCameraData>();
       
        camData.backgroundColorHDR = new Color(Random.value, Random.value, Random.value, 1.0f);

        yield return new WaitForSeconds(tiempoCambioDeColores);

        comenzoCoroutine = false;
    }
}
