/*
 * Each time this is enabled, it shows either the keyboard prompts or the gamepad prompts, based on
 * InputManager's last gamepad check; either object may be left unassigned.
 */
using UnityEngine;

public class ControlUI : MonoBehaviour
{
    [SerializeField] private GameObject teclado;
    [SerializeField] private GameObject joystick;



    void OnEnable()
    {

        if (!InputManager.Instance.joystickConectado)
        {
            if (teclado != null) teclado.SetActive(true);
            if (joystick != null) joystick.SetActive(false);
            return;
        }
        {
            if (teclado != null) teclado.SetActive(false);
            if (joystick != null) joystick.SetActive(true);
        }
        
    }
}
