using UnityEngine;
/**
 * Este script se usa solo para el corazón del desierto cuando se está aspirando.
 * El corazón del desierto sigue (con LookAtCamera.cs) a la cámara.
 * */
public class LookAtCamera : MonoBehaviour
{
    private Transform cam;
    
    void Start()
    {
        cam = Camera.main.transform;
    }

    void Update()
    {
        this.transform.LookAt(cam);
    }
}
