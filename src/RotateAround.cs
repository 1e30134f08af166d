/*
 * Orbits this object around a center object on the world up axis, at velocidadRotacion degrees per
 * second; without a center it does nothing.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour
{
    [SerializeField] private Transform objetoDelCentro;
    [SerializeField] private float velocidadRotacion = 2f;

    // Update is called once per frame
    void Update()
    {
        if(objetoDelCentro != null)
        {
            // Multiplying by deltaTime makes the speed frame-rate independent; with the default of
            // 2, a full orbit takes 180 seconds.
            transform.RotateAround(objetoDelCentro.position, Vector3.up, velocidadRotacion * Time.deltaTime);
        }  
    }
}
