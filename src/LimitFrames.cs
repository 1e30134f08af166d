/*
 * Turns off vertical sync so the 60 frames-per-second cap applies.
 */
using UnityEngine;

public class LimitFrames : MonoBehaviour
{
    void Awake()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
    }
}
