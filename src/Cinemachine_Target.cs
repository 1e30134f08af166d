/*
 * When the player enters the trigger, points the virtual camera tagged Talking, looked up once in
 * Start, at target_transform for both follow and look-at.
 */
using UnityEngine;
using Cinemachine;
public class Cinemachine_Target : MonoBehaviour
{
    public CinemachineVirtualCamera vcam;
    public Transform target_transform;
    void Start()
    {
        vcam = GameObject.FindWithTag("Talking").GetComponent<CinemachineVirtualCamera>();

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            vcam.m_Follow = target_transform;
            vcam.m_LookAt = target_transform;

        }

    }
}
