/*
 * When this component is disabled, finds every CinemachineFreeLook camera in the scene and sets
 * its Y-axis inversion from the InvertY PlayerPrefs key.
 */
using UnityEngine;
using Cinemachine;
public class InvertYSaveLoad : MonoBehaviour
{
    public Cinemachine.CinemachineFreeLook[] cinemachineFreeLookCameras;
    public void OnDisable()
    {
        cinemachineFreeLookCameras = FindObjectsOfType<CinemachineFreeLook>();
        // A stored 1 sets m_InvertInput to false; any other value, including a missing key read as
        // 0, sets it to true.
        if (PlayerPrefs.GetInt("InvertY") == 1)
        {
            foreach (CinemachineFreeLook cameraFreeLook in cinemachineFreeLookCameras)
            {
                cameraFreeLook.m_YAxis.m_InvertInput = false;
            }
            print("MOUSE INVERTIDO");
        }
        else
        {
            foreach (CinemachineFreeLook cameraFreeLook in cinemachineFreeLookCameras)
            {
                cameraFreeLook.m_YAxis.m_InvertInput = true;
            }
           
        }                         

    }
}
