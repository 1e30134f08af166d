/*
 * Dashes the player toward a focused target. When targetFocused is set and the action input
 * arrives, isMoving is raised, and on each later frame CapturarEnemigo moves the player straight
 * at the target with control disabled and the mesh hidden. StopMoving ends the dash when the
 * target is gone or the player leaves the astral state; it restores control, the mesh and the
 * particles and clears the focus.
 */
using UnityEngine;
using Cinemachine;
using UnityEngine.UI;

public class Atacar : MonoBehaviour
{
    public bool isMoving;
    /// <summary>
    /// Only read here; a null value ends the dash on the next frame.
    /// </summary>
    [HideInInspector]
    public GameObject target;
    public bool targetFocused;
    
    private ControlDisable controlDisable;
    private CharacterController characterController;
    private ThirdPersonChar player = null;

    [SerializeField] private GameObject mesh;

    [SerializeField] private ParticleSystem particulas;

    void Start()
    {
        controlDisable = GetComponent<ControlDisable>();
        characterController = GetComponent<CharacterController>();
        player = GetComponent<ThirdPersonChar>();
    }

    void Update()
    {
        if (targetFocused)
        {
            if (InputManager.Instance.PlayerAccion())
            {
                if (particulas != null)
                {
                    particulas.Play();
                }

                    StartMovingTowardsEnemy();
            }

            // Si está en movimiento, mueve al jugador hacia el enemigo
            if (isMoving)
            {
                    CapturarEnemigo();
            }
        }
    }
    

    void CapturarEnemigo()
    {

        if (target == null)
        {
            StopMoving();
            return;
        }

        // Calcula la dirección hacia el enemigo detectado
        Vector3 direction = (target.transform.position - transform.position).normalized;

        // Mueve al jugador directamente hacia la dirección
        controlDisable.DesactivarControlSinSalirDelAstral();

        // Checked after control is disabled, so leaving astral still goes through StopMoving,
        // which restores control.
        if (!player.enAstral)
        {
            StopMoving();
            return;
        }

        // A hidden player is brought out of hiding before moving.
        if (player.escondido)
        {
            GetComponent<Esconderse>().SalirDeEscondite();
        }

        // Direction is recomputed each frame, so the dash follows a moving target. At 60 fps one
        // frame covers about 0.83 units.
        transform.position += direction * 50f * Time.deltaTime;
        mesh.SetActive(false);
    }

    void StartMovingTowardsEnemy()
    {
        // Marca al jugador en movimiento
        isMoving = true;
    }

    public void StopMoving()
    {
        isMoving = false;
        controlDisable.ActivarControl();
        mesh.SetActive(true);
        if (particulas != null)
        {
            particulas.Stop();
        }

        targetFocused = false;
    }

}
