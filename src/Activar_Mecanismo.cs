/*
 * Drives a mechanism's Animator from the player's state. Every frame, while the player's rad_rojo
 * is null, it clears escaneado, enAstral and activo; otherwise it sets enAstral. A scan sets
 * escaneado and activo. For ordinary mechanisms the scan comes from an Esfera collider. When
 * plataforma is set, it comes from the player entering in astral state with rad_rojo present.
 */
using UnityEngine;
using UnityEngine.VFX;

public class Activar_Mecanismo : MonoBehaviour
{
    public Animator anim;
    public bool activo;
    public bool entro;
    public ThirdPersonChar Player;

    [SerializeField] bool plataforma;

    private void Start()
    {
        Player = FindObjectOfType<ThirdPersonChar>();
    }
    private void Update()
    {
        if (Player.rad_rojo == null)
        {
            anim.SetBool("escaneado", false);
            anim.SetBool("enAstral", false);
            activo = false;
        }
        else
        {
            anim.SetBool("enAstral", true);
        }
    }

    private void OnTriggerEnter(Collider other)
    {

        if (!plataforma)
        {
            if (other.gameObject.tag == "Esfera")
            {
                anim.SetBool("escaneado", true);

                activo = true;
            }
        }else if(other.gameObject.CompareTag("Player"))
        {
            if(Player.enAstral && Player.rad_rojo !=null)
            {
                anim.SetBool("escaneado", true);
                activo = true;
            }
            
        }

        }
    /// <summary>
    /// Clears only the animation flag, so activo keeps whatever value it had.
    /// </summary>
    public void DesactivarBool()
    {
        anim.SetBool("escaneado", false);
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            entro = false;
        }
    }
}
