/*
 * Runs the pause menu: a pause input toggles enPausa, then Pausar or Continuar start coroutines
 * that stop or restore Time.timeScale, show or hide the pause objects and turn the main camera off
 * or on. While timeScale is 0, Update switches between joystick handling (LB/RB change tabs,
 * Cancel closes settings) and keyboard handling (TecladoActivo) every frame. The continuando flag
 * links the coroutines: Continue sets it, pauseTimeline checks it after a short wait to abort a
 * pause that was cancelled, and TecladoActivo checks it so the cursor stays hidden while resuming.
 * The EventSystem's first selection is saved in Awake so joystick mode can restore it after
 * keyboard mode clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Cinemachine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Pausa : MonoBehaviour
{
    public GameObject pausa;

    public Vector2 hotspot = Vector2.zero;
    public Animator camAnim;

    [SerializeField] Animator fondoNegroAnim;
    public bool enPausa = false;

    [SerializeField] bool sacarFotos;
    [SerializeField] GameObject panel, panelMenu, panelSettings;
    [SerializeField] CardDisplay[] cartas;

    [SerializeField] GameObject DesactivarUI;

    EventSystem eventSystem;
    /// <summary>
    /// Copy of the EventSystem's original first selection; TecladoActivo sets that property to
    /// null, and JoystickActivo needs this copy to put it back.
    /// </summary>
    GameObject firstSelectedGameObjectAux;

    GameObject saving;

    [SerializeField] Button Menu;
    [SerializeField] Button Memorias;

    [SerializeField] Button FirstSelectedMemoriasJoy;
    [SerializeField] Button FirstSelectedMenuJoy;

    Camera cam;

    [SerializeField] GameObject joystickIndications;
    [SerializeField] GameObject settingsPanel;
    [SerializeField] GameObject cartasPanel;
    /// <summary>
    /// Set by Continue and cleared by pauseTimeline; it lets a pause that is still starting notice
    /// that resuming has begun.
    /// </summary>
    bool continuando;

    public Texture2D customCursor;
    public CursorMode cursorMode = CursorMode.Auto;

    void Awake()
    {
        eventSystem = FindObjectOfType<EventSystem>();
        // EventSystem must exist in the scene when Awake runs, because the next line reads its
        // first selection.
        firstSelectedGameObjectAux = eventSystem.firstSelectedGameObject;

        saving = GameObject.FindWithTag("Saving");

        cam = Camera.main;
    }

    private void Start() 
    {
        Cursor.SetCursor(customCursor, hotspot, cursorMode);
    }

    ThirdPersonChar player;
    void Update()
    {
        // Toggling is accepted only in normal play or while enPausa is set; during Continue's 0.5
        // s wait enPausa is already false and timeScale is still 0, so a pause press is ignored
        // until resuming ends.
        if (Time.timeScale == 1 || enPausa)
        {
            if (InputManager.Instance.PlayerPausa())
            {
                enPausa = !enPausa;

                if (enPausa)
                {
                    Pausar();
                }
                else
                {
                    Continuar();
                }
            }
        }

        // Runs every paused frame, so plugging in or removing a joystick changes the menu mode
        // right away.
        if (Time.timeScale == 0f)
        {
            #region Mando conectado
            if (InputManager.Instance.joystickConectado)
            {
                if (PlayerPrefs.GetInt("CursorLockValue") == 0)
                {
                    Cursor.visible = false;
                    Cursor.lockState = CursorLockMode.Confined;
                }


                print("entrando aquí");
                joystickIndications.SetActive(true);

                // Tab switching is blocked while the settings or cards panel is open, so LB/RB
                // don't replace those panels.
                if (InputManager.Instance.PlayerLB() && !settingsPanel.activeInHierarchy && !cartasPanel.activeInHierarchy)
                {
                    Memorias.onClick.Invoke();
                    FirstSelectedMemoriasJoy.Select();
                    Memorias.GetComponent<Animator>().SetTrigger("Selected");
                    Menu.GetComponent<Animator>().SetTrigger("Normal");
                }

                if (InputManager.Instance.PlayerRB() && !settingsPanel.activeInHierarchy && !cartasPanel.activeInHierarchy)
                {
                    Menu.onClick.Invoke();
                    FirstSelectedMenuJoy.Select();
                    Menu.GetComponent<Animator>().SetTrigger("Selected");
                    Memorias.GetComponent<Animator>().SetTrigger("Normal");
                }

                // The return skips the rest of this frame once settings has been closed, leaving
                // selection on the menu tab's first button.
                if(InputManager.Instance.PlayerCancel() && panelSettings.activeInHierarchy)
                {
                    FirstSelectedMenuJoy.Select();
                    panelSettings.SetActive(false);
                    return;
                }
            }
            #endregion

            #region Teclado conectado
            else
            {
                joystickIndications.SetActive(false);
                // Called every paused frame, so the cursor stays shown and selection stays cleared
                // while the keyboard is in use.
                TecladoActivo();
            }
            #endregion
        }
    }

    public void Pausar()
    {
        StartCoroutine(pauseTimeline());
    }

    public void Continuar()
    {
        StartCoroutine(Continue());
    }

    IEnumerator Continue()
    {
        continuando = true;
        AudioManager.instance.Play("button01");

        Cursor.visible = false;
        if (PlayerPrefs.GetInt("CursorLockValue") == 0)
        {
            Cursor.lockState = CursorLockMode.Confined;
        }

        // Selection is cleared before the panels are hidden, so no hidden button keeps focus.
        eventSystem.GetComponent<EventSystem>().SetSelectedGameObject(null);

        if (panelMenu != null)
        {
            panelMenu.SetActive(false);
        }

        if (panelSettings != null)
        {
            panelSettings.SetActive(false);
        }

        cam.enabled = true;

        // Realtime wait, because timeScale is still 0 here and a scaled wait would never end.
        yield return new WaitForSecondsRealtime(.5f);
        enPausa = false;

        Time.timeScale = 1;

        pausa.SetActive(false);
    }

    public void Save()
    {
        StartCoroutine(Saving());
    }
    IEnumerator Saving()
    {
        AudioManager.instance.Play("buttonSfx");

        // The saved value is the active scene's build index, stored under "levelInt".
        PlayerPrefs.SetInt("levelInt", SceneManager.GetActiveScene().buildIndex);
        saving.SetActive(true);

        // Realtime, so the saving indicator also disappears when it is shown from the paused menu.
        yield return new WaitForSecondsRealtime(1f);

        saving.SetActive(false);
    }

    public void Exit()
    {
        AudioManager.instance.Play("button01");
        Application.Quit();
    }

    IEnumerator pauseTimeline()
    {
        continuando = false;
        ComprobarJoystickCursorVisible();

        DesactivarUI.SetActive(false);

        AudioManager.instance.Play("button01");
        // Scaled wait while time still runs; if the player presses pause again within 0.2 s,
        // Update calls Continuar, continuando becomes true, and the pause stops here before
        // timeScale is set to 0.
        yield return new WaitForSeconds(.2f);
        if (continuando)
        {
            yield break;
        }
        Time.timeScale = 0;

        pausa.SetActive(true);
        cam.enabled = false;

        panel.GetComponent<Animator>().SetTrigger("On");

        // The serialized array is replaced with the panel's current CardDisplay children, and
        // ActualizarCartas reuses this list later.
        cartas = panel.GetComponentsInChildren<CardDisplay>();

        foreach (CardDisplay c in cartas)
        {
            c.ActualizarCartas();
        }

        // Realtime, because timeScale is already 0 at this point.
        yield return new WaitForSecondsRealtime(0.2f);
        Memorias.GetComponent<Animator>().SetTrigger("Selected");
        Menu.GetComponent<Animator>().SetTrigger("Normal");
    }

    public void ComprobarJoystickCursorVisible()
    {
        if (InputManager.Instance.joystickConectado)
        {
            JoystickActivo();
        }

        else
        {
            TecladoActivo();
        }
    }

    #region [JOYSTICK ACTIVO]
    void JoystickActivo()
    {
        FirstSelectedMemoriasJoy.Select();
        Memorias.GetComponent<Animator>().SetTrigger("Selected");
        Menu.GetComponent<Animator>().SetTrigger("Normal");

        eventSystem.sendNavigationEvents = true;

        // Puts back the selection saved in Awake, which TecladoActivo may have nulled.
        eventSystem.firstSelectedGameObject = firstSelectedGameObjectAux;
        eventSystem.GetComponent<EventSystem>().SetSelectedGameObject(firstSelectedGameObjectAux);
        print("JOYSTICK CONECTADO");
    }
    #endregion

    #region [TECLADO ACTIVO]
    void TecladoActivo()
    {
        joystickIndications.SetActive(false);

        // Skipped while resuming, so Update's per-frame keyboard path does not reveal the cursor
        // during Continue's wait.
        if (!continuando)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }


        print("JOYSTICK DESCONECTADO");

        eventSystem.firstSelectedGameObject = null;
        eventSystem.GetComponent<EventSystem>().SetSelectedGameObject(null);
    }
    #endregion

    /// <summary>
    /// Uses the array as last filled by pauseTimeline, or the serialized one before the first
    /// pause.
    /// </summary>
    public void ActualizarCartas()
    {
        foreach (CardDisplay c in cartas)
        {
            c.ActualizarCartas();
        }
    }

    public void EnPausaFalse()
    {
        enPausa = false;
    }

    /// <summary>
    /// Turning off the EventSystem stops all UI input and selection until MouseOn enables it again.
    /// </summary>
    public void MouseOff()
    {
        Cursor.visible = false;
        eventSystem.enabled = false;
    }
    public void MouseOn()
    {
        eventSystem.enabled = true;
    }
}
