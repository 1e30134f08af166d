/*
 * A persistent singleton through which other scripts read player input, either by named
 * PlayerInput actions or by AccionType through GetAccion. It checks for a gamepad on every frame,
 * applies saved key rebinds when enabled, and sets vertical look inversion on free-look cameras
 * from a saved preference.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using Cinemachine;


public class InputManager : MonoBehaviour
{
    public static InputManager instance;

    PlayerControls playerControls;
    private InputDevice joystick;
    public bool joystickConectado;


    public PlayerInput playerInput;
    public InputActionAsset actions;

    public CinemachineFreeLook[] cinemachineFreeLookCameras;

    public static InputManager Instance
    {
        get
        {
            return instance;
        }
    }

    

    /// <summary>
    /// The first instance survives scene loads. A later copy destroys its GameObject and returns
    /// before creating any controls.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);


        playerControls = new PlayerControls();
        playerInput = GetComponent<PlayerInput>();
        // This sets joystickConectado from the start instead of waiting for the first Update.
        EstadoJoystick();


    }

    private void Update()
    {
        EstadoJoystick();
    }


    private void OnEnable()
    {
        if (instance != this) return;
        playerControls.Enable();


        // Rebinds are stored as JSON under this key, and an empty or missing string keeps the
        // default bindings.
        var rebinds = PlayerPrefs.GetString("rebinds");
        if (!string.IsNullOrEmpty(rebinds))
            actions.LoadBindingOverridesFromJson(rebinds);
    }

    public Vector2 GetPlayerMovement()
    {
        return playerInput.actions["Movement"].ReadValue<Vector2>();
    }


    public Vector2 GetMouseMovement()
    {
        return playerInput.actions["Look"].ReadValue<Vector2>();
    }

    public void InvertY()
    {
        // The camera list is rebuilt on each call, so free-look cameras loaded later need another
        // call.
        cinemachineFreeLookCameras = FindObjectsOfType<CinemachineFreeLook>();

        // A saved value of 1 turns Y inversion off on every camera. Any other value turns it on,
        // including an unset key, which reads as 0.
        if (PlayerPrefs.GetInt("InvertY") == 1)
        {
            foreach (CinemachineFreeLook cinemachineFreeLook in cinemachineFreeLookCameras)
            {
                cinemachineFreeLook.m_YAxis.m_InvertInput = false;
            }
            print("MOUSE INVERTIDO");
        }
        else
        {
            foreach (CinemachineFreeLook cinemachineFreeLook in cinemachineFreeLookCameras)
            {
                cinemachineFreeLook.m_YAxis.m_InvertInput = true;
            }
        }

    }

    public bool PlayerCorriendo()
    {
        return playerInput.actions["Correr"].IsPressed();
    }

    public bool PlayerAccion()
    {
        // triggered is true only in the frame the action fires, while IsPressed stays true for as
        // long as it is held.
        return playerInput.actions["Accion"].triggered;
    }

    public bool PlayerAccionPressed()
    {
        return playerInput.actions["Accion"].IsPressed();
    }
    public bool PlayerAccionReleased()
    {
        return playerInput.actions["Accion"].WasReleasedThisFrame();
    }


    public bool PlayerClick()
    {
        return playerInput.actions["Click"].triggered;
    }

    public bool PlayerPausa()
    {
        return playerInput.actions["Pausa"].triggered;
    }

    public bool PlayerSalto()
    {
        return playerInput.actions["Salto"].triggered;
    }

    public bool PlayerCancel()
    {
        return playerInput.actions["Cancel"].triggered;
    }

    public bool PlayerLB()
    {
        return playerInput.actions["LB"].triggered;
    }

    public bool PlayerRB()
    {
        return playerInput.actions["RB"].triggered;
    }

    
    private void EstadoJoystick()
    {
        // GetDevice returns the most recently used or added gamepad, or null if none is connected.
        joystick = InputSystem.GetDevice<Gamepad>();
        if (joystick == null)
        {
            joystickConectado = false;
            Debug.Log("JOYSTICK desconectado.");

        }
        else
        {
            joystickConectado = true;
            Debug.Log("JOYSTICK conectado.");
        }
    }



    public bool GetAccion(AccionType accionType)
    {
        switch (accionType)
        {
            case (AccionType.Move):
                // Move counts as active for any non-zero stick or key input, and types not listed
                // here fall through to false.
                return GetPlayerMovement().magnitude > 0;
            case (AccionType.Jump):
                return PlayerSalto();
            case (AccionType.Accion):
                return PlayerAccion();
            case (AccionType.Back):
                return PlayerCancel();
            case (AccionType.Sprint):
                return PlayerCorriendo();
            default:
                break;
        }
        return false;
    }

}
