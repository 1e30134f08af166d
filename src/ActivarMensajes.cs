/*
 * Plays a sequence of on-screen messages once, when the player enters the trigger. Control is
 * taken away and the camera's volume layer mask is replaced. Each message object is shown for its
 * own duracion in seconds and then hidden. Afterwards the mask and control are restored and the
 * trigger object removes itself.
 */
using Steamworks;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

public class ActivarMensajes : MonoBehaviour
{
    public Mensaje[] mensajes;
    private ControlDisable control;
    public HDAdditionalCameraData mainCamera;

    private LayerMask originalVolumeLayerMask;



    private void Start()
    {
        mainCamera = FindObjectOfType<HDAdditionalCameraData>();
        control = FindObjectOfType<ControlDisable>();
        // The mask is captured here, so Start must have run before a sequence begins, and
        // MostrarMensajes writes this value back at the end.
        originalVolumeLayerMask = mainCamera.volumeLayerMask;
    }

    public void IniciarSecuenciaMensajes()
    {
        StartCoroutine(MostrarMensajes());
    }

    private IEnumerator MostrarMensajes()
    {
        control.DesactivarControlSinSalirDelAstral(); //CONTROL
        mainCamera.volumeLayerMask = 0; // Nothing

        // Messages run strictly in array order, so durations of 2 and 3 keep control disabled for
        // about 5 s.
        for (int i = 0; i < mensajes.Length; i++)
        {
            GameObject mensaje = mensajes[i].gameObject;

            // Mostrar el mensaje
            mensaje.SetActive(true);;

            // Esperar la duración del mensaje
            yield return new WaitForSeconds(mensajes[i].duracion);

            // Ocultar el mensaje después de que el tiempo haya pasado
            mensaje.SetActive(false);
        }

        mainCamera.volumeLayerMask = originalVolumeLayerMask;
        control.ActivarControl(); //CONTROL

        // The object is destroyed 0.3 s after control returns, so the sequence cannot play a
        // second time.
        yield return new WaitForSeconds(0.3f);

        Destroy(this.gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            IniciarSecuenciaMensajes();
        }
    }
}
