// A first-person level: ground, the main camera, input, and the player with its virtual camera at head height.
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

public static partial class Scene
{
    /// <summary>The first-person player standing at position; its head camera (with noise) looks along yaw.</summary>
    public static FirstPersonCam FirstPerson(Vector3 position, float yaw)
    {
        Ground();
        Cameras();
        var input = Obj("InputManager");
        var actions = new PlayerControls().asset;
        Add<PlayerInput>(input, ("actions", actions));
        Add<InputManager>(input, ("actions", actions));

        var p = Obj("Player", tag: "Player", position: position);
        p.layer = PlayerLayer;
        Add<CharacterController>(p, ("center", new Vector3(0, 1, 0)), ("height", 2f), ("radius", 0.5f));
        var head = Obj("FP Camera", p.transform, position: new Vector3(0, 1.7f, 0));
        head.transform.rotation = Quaternion.Euler(0, yaw, 0);
        var vcam = Add<CinemachineVirtualCamera>(head, ("m_Priority", 20));
        Add<CinemachineBasicMultiChannelPerlin>(Obj("Noise", head.transform));
        return Add<FirstPersonCam>(p, ("targetCamara", Obj("Target", p.transform).transform),
            ("groundCheck", Obj("GroundCheck", p.transform).transform), ("groundMask", (LayerMask)1), ("vcam", vcam));
    }
}
