/*
 * Switches camera animator states while the player is inside the trigger. Each enabled flag sets
 * its Animator bool on entry and clears it on exit, and focus also points the FreeLook camera at
 * target.
 */
using Cinemachine;
using UnityEngine;

public class Trigger_cameraController : MonoBehaviour
{
    public Animator camAnim;
    public bool close;
    public bool up;
    public bool focus;
    public Transform target;
    [SerializeField]
    CinemachineFreeLook vCam;
    void Start()
    {
        // Each instance clears all three bools in Start, including those for flags it doesn't use,
        // so triggers that share camAnim reset each other at startup.
        camAnim.SetBool("closeCam", false);
        camAnim.SetBool("upCam", false);
        camAnim.SetBool("focusCam", false);
    }

     void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        { 
            if(close)
            {
                camAnim.SetBool("closeCam", true);
            }
            if(up)
            {
                camAnim.SetBool("upCam", true);
            }
            if(focus)
            {
                camAnim.SetBool("focusCam", true);
                // LookAt isn't reset on exit, so the camera keeps aiming at target after the
                // player leaves.
                vCam.LookAt = target;
            }
            
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            if(close)
            {
                camAnim.SetBool("closeCam", false);
            }
            if(up)
            {
                camAnim.SetBool("upCam", false);
            }
            if(focus)
            {
                camAnim.SetBool("focusCam", false);
            }
            
        }
    }

    
}
