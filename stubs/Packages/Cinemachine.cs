// Stand-in for Cinemachine: virtual cameras with priority, follow and look-at targets and axis settings,
// and the brain that follows the live camera of highest priority. Nothing is rendered.
using System;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct AxisState
    {
        public float m_MaxSpeed;
        public bool m_InvertInput;
    }

    public interface ICinemachineCamera
    {
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        public int m_Priority = 10;
        public Transform m_Follow;
        public Transform m_LookAt;
        public int Priority { get => m_Priority; set => m_Priority = value; }
        public Transform Follow { get => m_Follow; set => m_Follow = value; }
        public Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>(true);
    }

    public class CinemachineFreeLook : CinemachineVirtualCameraBase
    {
        public AxisState m_XAxis = new AxisState { m_MaxSpeed = 300 };
        public AxisState m_YAxis = new AxisState { m_MaxSpeed = 2 };
    }

    public abstract class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1;
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public ICinemachineCamera ActiveVirtualCamera =>
            FindObjectsOfType<CinemachineVirtualCameraBase>().Where(c => c.enabled).OrderByDescending(c => c.Priority).FirstOrDefault();
        // The camera takes the live virtual camera's place.
        void LateUpdate()
        {
            if (ActiveVirtualCamera is CinemachineVirtualCameraBase v)
            {
                transform.position = v.transform.position;
                transform.rotation = v.transform.rotation;
            }
        }
    }
}
