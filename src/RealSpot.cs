/*
 * When the player enters, calls CerrarRadares on the player's current radar and on the blue radar,
 * checking each one for null separately.
 */
using UnityEngine;

public class RealSpot : MonoBehaviour
{
    [SerializeField]
    ThirdPersonChar Player;
    bool particulas;
    void Start()
    {
        Player=FindObjectOfType<ThirdPersonChar>();
    }
    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            if(Player.rad_actual != null)
            {
                Player.rad_actual.CerrarRadares();
            }
            if(Player.rad_azul != null)
            {
                Player.rad_azul.CerrarRadares();
            }
        }
    }
}
