/*
 * Moves a CharacterController in first person. Each frame it reads the movement input, turns it
 * into a flat direction from the main camera's forward and right, and moves at velocidadNormal,
 * then applies gravity in a second Move. Head bob comes from the virtual camera's noise amplitude,
 * which is 1 while any input is held and 0 otherwise.
 */
using UnityEngine;
using Cinemachine;

[RequireComponent(typeof(CharacterController))]
public class FirstPersonCam : MonoBehaviour
{
    private CharacterController control;
    [SerializeField] public float velocidadNormal = 12f;

    private Vector3 playerVelocity;
    private bool groundedPlayer;
    private bool caminando;
    private Transform cameraTransform;


    [SerializeField] private Transform targetCamara;

    bool isGrounded;
    bool isWalking;

    [SerializeField] Transform groundCheck;
    [SerializeField] LayerMask groundMask;


    [SerializeField] float groundDistance = 0.4f;
    public float gravity = -9.81f;

    Vector3 velocity;

    public bool isTalking;
    [SerializeField] CinemachineVirtualCamera vcam;


    void Start()
    {
        // Also locks the cursor for mouse look as soon as the scene starts.
        control = GetComponent<CharacterController>();
        cameraTransform = Camera.main.transform;

        Cursor.lockState = CursorLockMode.Locked;
    }
    private void Update()
    {
        Movimiento();
    }

    private void Movimiento()
    {
        isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);

        targetCamara.transform.rotation = cameraTransform.rotation;

        groundedPlayer = control.isGrounded;

        // Clearing downward speed when grounded stops gravity from building up while standing.
        if (groundedPlayer && playerVelocity.y < 0)
        {
            playerVelocity.y = 0f;
        }
        Vector2 playerInput = InputManager.Instance.GetPlayerMovement();
        Vector3 moveDirection = new Vector3(playerInput.x, 0, playerInput.y);
        // Since y is zeroed, looking down still moves you horizontally, but slower. For example,
        // at 30° pitch, full forward input gives about 0.87 of velocidadNormal.
        moveDirection = cameraTransform.forward * moveDirection.z + cameraTransform.right * moveDirection.x;
        moveDirection.y = 0f;

        // Any nonzero axis in either direction counts as walking.
        isWalking = playerInput.x > 0 || playerInput.y > 0 || playerInput.x < 0 || playerInput.y < 0;

        control.Move(moveDirection * Time.deltaTime * velocidadNormal);

        playerVelocity.y += gravity * Time.deltaTime;

        control.Move(playerVelocity * Time.deltaTime);


            if (isWalking)
            {
                vcam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 1;
            }
            else
            {
                vcam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 0;
            }

        }
    }
