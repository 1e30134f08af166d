/*
 * Each frame, after movement, turns the object to face the same way as cam.
 */
using UnityEngine;
public class Billboard : MonoBehaviour
{
    public Transform cam;

    void LateUpdate()
    {
        transform.LookAt(transform.position + cam.forward);
    }
}
