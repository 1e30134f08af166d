/*
 * Runs the settings screen's two tabs, general and controls. LB and RB click a tab's button,
 * select the object tagged "Domo" and update both tab animators. On enable, it shows joystick
 * hints only when a joystick is connected and, after a short delay, marks as selected the tab
 * whose panel is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
    [SerializeField] Button general, controls;
    [SerializeField] GameObject panelGeneral, panelControl;

    [SerializeField] GameObject joystickIndications;

    private void OnEnable() 
    {
        StartCoroutine(SeleccionarBoton());
        
        if(InputManager.Instance.joystickConectado)
        {
            joystickIndications.SetActive(true);
        }
        else
        {
            joystickIndications.SetActive(false);
        }
    }
    void Update()
    {
        
        // FindWithTag returns null when no active object has the tag "Domo", and selection is then
        // cleared.
        if (InputManager.Instance.PlayerLB() && gameObject.activeInHierarchy)
        {
            general.onClick.Invoke();
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(GameObject.FindWithTag("Domo"));
            general.GetComponent<Animator>().SetTrigger("Selected");
            controls.GetComponent<Animator>().SetTrigger("Normal");
        }

        if (InputManager.Instance.PlayerRB() && gameObject.activeInHierarchy)
        {
            controls.onClick.Invoke();
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(GameObject.FindWithTag("Domo"));
            controls.GetComponent<Animator>().SetTrigger("Selected");
            general.GetComponent<Animator>().SetTrigger("Normal");
        }
    }

    IEnumerator SeleccionarBoton()
    {
        // Scaled wait: it lets the tab panels settle before their state is read, and it does not
        // finish while timeScale is 0.
        yield return new WaitForSeconds(.3f);
        if (panelControl.activeInHierarchy)
        {
            controls.GetComponent<Animator>().SetTrigger("Selected");
            general.GetComponent<Animator>().SetTrigger("Normal");
        }

        // Checked after panelControl, so if both panels are active the general tab is the one left
        // selected.
        if(panelGeneral.activeInHierarchy)
        {
            general.GetComponent<Animator>().SetTrigger("Selected");
            controls.GetComponent<Animator>().SetTrigger("Normal");
        }
    }
}
