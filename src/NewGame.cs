/*
 * Drives the main menu and the in-game settings panel. When enabled it loads saved options from
 * PlayerPrefs into the dropdowns, sliders and toggle, and each Set method applies one option and
 * writes it back under its key. Starting a new game copies every setting into fields, wipes
 * PlayerPrefs, writes the settings back and then loads the next level, so only progress is lost.
 * Joystick state, read from InputManager and from device-change events, decides whether a button
 * is auto-selected for pad navigation. Panels open through PlayableDirector timelines or Animator
 * bools, and panelActivo stops Update from taking the selection while a timeline panel is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Audio;
using Cinemachine;
using UnityEngine.Playables;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class NewGame : MonoBehaviour
{
    [Header("Primeros y últimos botones para el Joystick")]
    [SerializeField] private bool menu;
    public GameObject menuFirstButton;
    public GameObject optionsFirstButton;
    public GameObject optionsCloseButton;
    /// <summary>
    /// Filled in Start from Screen.resolutions. SetResolution indexes it with the dropdown value,
    /// so the dropdown options must come from this same array in the same order.
    /// </summary>
    private Resolution[] resolutions;
    public TMP_Dropdown resolutionDropdown;
    public TMP_Dropdown pantallaDropdown;
    [SerializeField] private string LevelName;
    /// <summary>
    /// Timelines indexed by ActivePanel and closePanel. Cancel handling in Update assumes entries 0
    /// and 1 exist.
    /// </summary>
    [SerializeField] PlayableDirector[] paneles;

    /// <summary>
    /// Swapped in Awake when a saved level index exists.
    /// </summary>
    public GameObject loadActive;
    public GameObject loadInactive;

    [SerializeField] GameObject panelPrincipal;
    [SerializeField] GameObject panelPregunta;
    [SerializeField] GameObject panelGameStyle;
    [SerializeField] GameObject panelSettings;

    public LenguajePrefs lenguajePrefs;

    private cambioDeEscena sceneManager;
    /// <summary>
    /// Holds the selected-locale string across the PlayerPrefs wipe in NewGameCoroutine.
    /// </summary>
    private string localeSave;

    public UnityEngine.Audio.AudioMixer mixerMusic;

    public Cursor cursorLockMode;
    public Texture2D customCursor;
    public Vector2 hotspot = Vector2.zero;
    public CursorMode cursorMode = CursorMode.Auto;

    
    [Header("Dropdowns + Sliders")]

    [SerializeField] TMP_Dropdown QualityDropdown;
    /// <summary>
    /// Each key constant below is paired with a field that keeps its value across the new-game
    /// wipe.
    /// </summary>
    private const string qualityValue = "GameQuality";
    private int qualitySave;

    [SerializeField] TMP_Dropdown ResolutionDropdown;
    private const string resolutionValue = "GameResolution";
    private int resolutionSave;

    [SerializeField] TMP_Dropdown PantallaDropdown;
    private const string pantallaValue = "GamePantalla";
    private int pantallaSave;

    [SerializeField] TMP_Dropdown VSyncDropdown;
    private const string VSyncValue = "GameVsync";
    private int VSyncSave;

    [SerializeField] TMP_Dropdown LangDropdown;
    private const string langValue = "GameLang";
    private int langSave, lenguajeSave;

    [SerializeField] Slider musicSlider;
    private const string musicValue = "GameMusic";
    private float musicSave;

    [SerializeField] Slider SFXSlider;
    private const string SFXValue = "GameSFX";
    private float SFXSave;

    [SerializeField] TMP_Dropdown cursorLockDropDown;
    private const string cursorLockValue = "CursorLockValue";
    private int cursorLockSave;

    [SerializeField] TMP_Dropdown gameStyleDropdown;
    private const string gameStyleValue = "GameStyle";
    private int gameStyleSave;


    /// <summary>
    /// Copy of the rebinds string, kept across the wipe like the other saved settings.
    /// </summary>
    [SerializeField] string rebinds;

    [SerializeField] Toggle InvertYToggle;
    private const string InvertYToggleValue = "InvertY";
    private int InvertYToggleSave;

    public bool invertY;

    private bool joystickConectado;

    public CinemachineFreeLook[] cinemachineFreeLookCameras;

    public UnityEngine.UI.Button botonDefault;
    /// <summary>
    /// Set after the default button is selected, so Update selects it only once.
    /// </summary>
    bool seleccionoBoton;
    
    /// <summary>
    /// Raised by ActivePanel and cleared by closePanel.
    /// </summary>
    bool panelActivo;

    private void Awake()
{
    // Only the main menu checks the save state. A level index above zero swaps in the load button,
    // unless the Final key records one of the two endings.
    if (menu)
    {
            // Verificar si el jugador terminó el juego
            if (PlayerPrefs.GetString("Final") == "NORMAL_ENDING" || PlayerPrefs.GetString("Final") == "COMPLETE_ENDING")
            {
                // A finished game leaves both buttons as they are in the scene, even when levelInt
                // is still saved.
                return; // Sal de la función Awake si el juego ha terminado
            }

            // Verificar si hay un nivel guardado
            if (PlayerPrefs.GetInt("levelInt") > 0)
        {
                // Ya hay un juego guardado, activar el botón de cargar partida y desactivar el de nueva partida
                loadActive.SetActive(true);
                loadInactive.SetActive(false);
        }
    }
}


    private void Start() 
    {
        // Reads the joystick state and subscribes to device changes before choosing the first
        // selection. The object tagged Domo is the target.
        EstadoJoystick();
        if (joystickConectado)
        {
            EventSystem.current.SetSelectedGameObject(GameObject.FindWithTag("Domo"));
        }

        lenguajePrefs = FindObjectOfType<LenguajePrefs>();
        sceneManager = FindObjectOfType<cambioDeEscena>();

        resolutions = Screen.resolutions;

        resolutionDropdown.ClearOptions();

        // This listener is added in Start. OnEnable runs earlier, so the first restore of the
        // screen-mode dropdown does not resize the screen.
        pantallaDropdown.onValueChanged.AddListener(SetScreenMode);

        List<string> options = new List<string>();

        int currentResolutionIndex = 0;

        // Builds one "WxH" option per supported resolution and keeps the last index matching the
        // current screen size. For example, if entries 3 and 4 are both 1920x1080 at different
        // refresh rates, index 4 is chosen; if nothing matches, index 0 is used.
        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + "x" + resolutions[i].height;
            options.Add(option);

            if (resolutions[i].width == Screen.currentResolution.width &&
                resolutions[i].height == Screen.currentResolution.height)
            {
                currentResolutionIndex = i;
            }

        }

        resolutionDropdown.AddOptions(options);
        resolutionDropdown.value = currentResolutionIndex;
        resolutionDropdown.RefreshShownValue();


        // Replaces the system cursor with customCursor, using hotspot as the click point.
        Cursor.SetCursor(customCursor, hotspot, cursorMode);
    }

    private void Update()
    {
        if (!menu)
        {
            return;
        }

        EstadoJoystick();

        if (!joystickConectado)
        {
            return;
        }

        // With a pad connected, the default button is selected once, and only while no timeline
        // panel is open.
        if (!seleccionoBoton && !panelActivo )
        {
            botonDefault.Select();
                seleccionoBoton = true;
        }

            // Cancel with settings open: on the menu it plays timeline 1 and stops timeline 0;
            // elsewhere it just hides the panel.
            if (InputManager.Instance.PlayerCancel() && panelSettings.activeInHierarchy)
            {
                if (menu)
                {
                    ActivePanel(1);
                    closePanel(0);
                }
                else
                { 
                    panelSettings.SetActive(false);
                }
                
            }
    }

    /// <summary>
    /// Pushes the stored settings into the UI each time the object is enabled. Unsaved keys read as
    /// 0, so a first run shows the first option of each dropdown and sets both volumes to 0.
    /// </summary>
    private void OnEnable()
    {

        print("está llamando a enable ");
        QualityDropdown.value = PlayerPrefs.GetInt(qualityValue);
        ResolutionDropdown.value = PlayerPrefs.GetInt(resolutionValue);
        
        pantallaDropdown.value = PlayerPrefs.GetInt(pantallaValue);
        VSyncDropdown.value = PlayerPrefs.GetInt(VSyncValue);
        LangDropdown.value = PlayerPrefs.GetInt(langValue);

        musicSlider.value = PlayerPrefs.GetFloat(musicValue);
        // The stored slider value goes straight into the exposed mixer parameter, so slider units
        // are the mixer's units.
        mixerMusic.SetFloat("MusicVol", PlayerPrefs.GetFloat(musicValue));

        SFXSlider.value = PlayerPrefs.GetFloat(SFXValue);
        mixerMusic.SetFloat("SFXVol", PlayerPrefs.GetFloat(SFXValue));

        cursorLockDropDown.value = PlayerPrefs.GetInt(cursorLockValue);

        gameStyleDropdown.value = PlayerPrefs.GetInt(gameStyleValue);

        if (PlayerPrefs.GetInt(InvertYToggleValue) == 1)
        {
            if (InvertYToggle != null)
            {
                InvertYToggle.isOn = true;
            }
        }
        else
        {
            if (InvertYToggle != null)
            {
                InvertYToggle.isOn = false;
            }

        }
        // Applies the stored invert flag to every free-look camera now in the scene.
        InvertY();

    }

    /// <summary>
    /// Keeps the monitor's current resolution and changes only the fullscreen mode, and stores the
    /// index. Indices other than 0–2 change nothing on screen.
    /// </summary>
    public void SetScreenMode(int modeIndex)
    {
        Debug.Log("Cambiando modo de pantalla a: " + modeIndex);
        PlayerPrefs.SetInt(pantallaValue, modeIndex);

        switch (modeIndex)
        {
            case 0: // Full Screen
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, FullScreenMode.ExclusiveFullScreen);
                break;
            case 1: // Borderless Windowed
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, FullScreenMode.FullScreenWindow);
                break;
            case 2: // Windowed
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, FullScreenMode.Windowed);
                break;
        }
    }


    /// <summary>
    /// Searches for cameras on every call, so cameras added later pick up the setting the next time
    /// this runs. The camera flag follows the stored pref, not the invertY field.
    /// </summary>
    public void InvertY()
    {
        cinemachineFreeLookCameras = FindObjectsOfType<CinemachineFreeLook>();

        if (PlayerPrefs.GetInt(InvertYToggleValue) == 1)
        {
            foreach (CinemachineFreeLook cameras in cinemachineFreeLookCameras)
            {
                cameras.m_YAxis.m_InvertInput = false;
            }

                print("MOUSE INVERTIDO");
        }
        else
        {
            foreach (CinemachineFreeLook cameras in cinemachineFreeLookCameras)
            {
                cameras.m_YAxis.m_InvertInput = true;
            }
        }

    }

    public void NewGameBtn()
    {
        StartCoroutine(NewGameCoroutine());
    }
    /// <summary>
    /// Order matters: settings are read into fields before DeleteAll and written back after it;
    /// otherwise a new game would also reset the options. The 0.3 s waits spread the steps over
    /// time and give the menu sound time before the scene changes.
    /// </summary>
    public IEnumerator NewGameCoroutine()
    {

    AudioManager.instance.Play("menuNewGame");

        
        GuardarPreferenciasLenguaje();
        yield return new WaitForSeconds(0.3f);
        PlayerPrefs.DeleteAll();
        yield return new WaitForSeconds(0.3f);
        CargarPreferenciasLenguaje();

        yield return new WaitForSeconds(0.3f);
        sceneManager.LoadNextLevel();
    }

    /// <summary>
    /// Copies each setting key, the locale string and the rebinds string into fields. It also
    /// resets both sliders from the stored volumes.
    /// </summary>
    private void GuardarPreferenciasLenguaje()
    {
        //save
        localeSave = PlayerPrefs.GetString("selected-locale");

        qualitySave = PlayerPrefs.GetInt(qualityValue);
        resolutionSave = PlayerPrefs.GetInt(resolutionValue);
        pantallaSave = PlayerPrefs.GetInt(pantallaValue);
        VSyncSave = PlayerPrefs.GetInt(VSyncValue);
        langSave = PlayerPrefs.GetInt(langValue);
        lenguajeSave = PlayerPrefs.GetInt("lenguaje");

        musicSave = PlayerPrefs.GetFloat(musicValue);
        SFXSave = PlayerPrefs.GetFloat(SFXValue);
        musicSlider.value = PlayerPrefs.GetFloat(musicValue);
        SFXSlider.value = PlayerPrefs.GetFloat(SFXValue);

        cursorLockSave = PlayerPrefs.GetInt(cursorLockValue);
        gameStyleSave = PlayerPrefs.GetInt(gameStyleValue);
        rebinds = PlayerPrefs.GetString("rebinds");
        InvertYToggleSave = PlayerPrefs.GetInt(InvertYToggleValue);
    }

    /// <summary>
    /// Writes the copied values back under the same keys and reapplies both mixer volumes. levelInt
    /// and any other keys stay deleted.
    /// </summary>
    private void CargarPreferenciasLenguaje()
    {
        //set

        PlayerPrefs.SetString("selected-locale", localeSave);

        PlayerPrefs.SetInt(qualityValue, qualitySave);
        PlayerPrefs.SetInt(resolutionValue, resolutionSave);
        PlayerPrefs.SetInt(pantallaValue, pantallaSave);
        PlayerPrefs.SetInt(VSyncValue, VSyncSave);
        PlayerPrefs.SetInt(langValue, langSave);
        PlayerPrefs.SetInt("lenguaje", lenguajeSave);

        PlayerPrefs.SetFloat(musicValue, musicSave);
        PlayerPrefs.SetFloat(SFXValue, SFXSave);
        mixerMusic.SetFloat("MusicVol", PlayerPrefs.GetFloat(musicValue));
        mixerMusic.SetFloat("SFXVol", PlayerPrefs.GetFloat(SFXValue));

        PlayerPrefs.SetInt(cursorLockValue, cursorLockSave);
        PlayerPrefs.SetInt(gameStyleValue, gameStyleSave);
        PlayerPrefs.SetString("rebinds", rebinds);
        PlayerPrefs.SetInt(InvertYToggleValue, InvertYToggleSave);
    }

    public void ExitGameBtn()
    {
        Application.Quit();

    AudioManager.instance.Play("menuSelection");
    }

    public void SetCursorUnlocked(int cursorLockIndex)
    {
        // Setting the dropdown from its own callback does not recurse, because TMP_Dropdown fires
        // only when the value changes. This only stores the index; Cursor.lockState is not touched
        // here.
        cursorLockDropDown.value = cursorLockIndex;
        PlayerPrefs.SetInt(cursorLockValue, cursorLockIndex);
    }

    /// <summary>
    /// Style 1 gives cooldowns of 1 and 0.5; any other index gives 0.5 and 0.25, half as long. With
    /// no ThirdPersonChar in the scene, only the choice is stored.
    /// </summary>
    public void SetGameStyle(int gameStyleIndex)
    {
        ThirdPersonChar player = FindObjectOfType<ThirdPersonChar>();

        if (player != null)
        {
            if (gameStyleIndex == 1)
            {
                player.staminaCoolDownConAlas = 1f;
                player.staminaCoolDownSinAlas = 0.5f;
            }
            else
            {
                player.staminaCoolDownConAlas = 0.5f;
                player.staminaCoolDownSinAlas = 0.25f;
            }
        }

        gameStyleDropdown.value = gameStyleIndex;
        PlayerPrefs.SetInt(gameStyleValue, gameStyleIndex);
    }

    public void SetQuality(int qualityIndex)
    {
        QualitySettings.SetQualityLevel(qualityIndex);
        QualityDropdown.value = qualityIndex;
        PlayerPrefs.SetInt(qualityValue, qualityIndex);
    }

    /// <summary>
    /// Takes invertY from the toggle, stored as 1 or 0. Cameras change only when InvertY next runs.
    /// </summary>
    public void SetMouseY(bool MouseY)
    {
        invertY = MouseY;

        if (!invertY)
        {
            PlayerPrefs.SetInt(InvertYToggleValue, 0);
        }
        else
        {
            PlayerPrefs.SetInt(InvertYToggleValue, 1);
        }
    }

    public void SetFullScreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;
    }

    public void SetVSync(int VsyncIndex)
    {
        // 0 turns VSync off; 1 waits for every vertical blank.
        QualitySettings.vSyncCount = VsyncIndex;
        VSyncDropdown.value = VsyncIndex;
        PlayerPrefs.SetInt(VSyncValue, VsyncIndex);
    }


    public void SetResolution(int resolutionIndex)
    {
        // Indexes the array built in Start and keeps the current fullscreen flag.
        Resolution resolution = resolutions[resolutionIndex];
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);

        resolutionDropdown.value = resolutionIndex;
        PlayerPrefs.SetInt(resolutionValue, resolutionIndex);
    }

    /// <summary>
    /// Stores under GameLang. LenguajePrefs reads its own lenguaje key.
    /// </summary>
    public void SetLanguage(int languageIndex)
    {
        LangDropdown.value = languageIndex;

        PlayerPrefs.SetInt(langValue, languageIndex);
    }

    /// <summary>
    /// The same value drives the mixer, the slider and the saved pref.
    /// </summary>
    public void SetMusic(float musicVolume)
    {
        mixerMusic.SetFloat("MusicVol", musicVolume);
        musicSlider.value = musicVolume;
        PlayerPrefs.SetFloat(musicValue, musicVolume);
    }

    public void SetSFX(float SFXVolume)
    {
        mixerMusic.SetFloat("SFXVol", SFXVolume);
        SFXSlider.value = SFXVolume;
        PlayerPrefs.SetFloat(SFXValue, SFXVolume);
    }

    /// <summary>
    /// Plays the panel's timeline and marks a panel as open, so Update stops forcing the default
    /// selection.
    /// </summary>
    public void ActivePanel( int panelNum)
    {   
        paneles[panelNum].Play();
            AudioManager.instance.Play("menuSelection");
        panelActivo = true;

    }
    public void closePanel(int panelNum)
    {
        paneles[panelNum].Stop();

        AudioManager.instance.Play("menuSelection");
        panelActivo = false;

    }
    
    public void abrirPregunta()
    {
        StartCoroutine(abrirPreguntaCoroutine(panelPregunta));

        AudioManager.instance.Play("menuSelection");
    }
    
    public void cerrarPregunta()
    {
        StartCoroutine(cerrarPreguntaCoroutine(panelPregunta));

        AudioManager.instance.Play("menuSelection");
    }

    public void abrirGameStyle()
    {
        StartCoroutine(abrirPreguntaCoroutine(panelGameStyle));

        AudioManager.instance.Play("menuSelection");
    }
    
    public void cerrarGameStyle()
    {
        StartCoroutine(cerrarPreguntaCoroutine(panelGameStyle));

        AudioManager.instance.Play("menuSelection");
    }

    /// <summary>
    /// Shows the panel and hides the main panel at once. After 0.3 s it reselects for a pad and
    /// sets the Animator's On bool, so each panel needs an Animator with that parameter.
    /// </summary>
    IEnumerator abrirPreguntaCoroutine(GameObject panel)
    {
        panel.SetActive(true);
        panelPrincipal.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        if (joystickConectado)
        {
            EventSystem.current.SetSelectedGameObject(GameObject.FindWithTag("Domo"));
        }
        panel.GetComponent<Animator>().SetBool("On", true);


    }
    
    /// <summary>
    /// Plays the closing animation for 0.3 s before deactivating, since a disabled object stops
    /// animating. After another 0.3 s it reselects the Domo button.
    /// </summary>
    IEnumerator cerrarPreguntaCoroutine(GameObject panel)
    {
        panel.GetComponent<Animator>().SetBool("On", false);

        yield return new WaitForSeconds(0.3f);
        panel.SetActive(false);

        yield return new WaitForSeconds(0.3f);
        BotonDePanelActivo();

       
    }

    /// <summary>
    /// Loads by the build index saved under levelInt; with no save this is 0.
    /// </summary>
    public void LoadGame()
    {

        
        SceneManager.LoadScene(PlayerPrefs.GetInt("levelInt"));


        AudioManager.instance.Play("menuSelection");
        

    }

    /// <summary>
    /// Clearing the selection first makes the EventSystem treat Domo as newly selected, even if it
    /// already was.
    /// </summary>
    public void BotonDePanelActivo()
    {
        if (joystickConectado)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(GameObject.FindWithTag("Domo"));
        }

    }

    /// <summary>
    /// Runs every frame from Update. Removing the handler before adding it keeps exactly one
    /// subscription however often this runs.
    /// </summary>
    private void EstadoJoystick()
    {
        joystickConectado = InputManager.Instance.joystickConectado;

        InputSystem.onDeviceChange -= OnDeviceChange;
        InputSystem.onDeviceChange += OnDeviceChange;

}

    /// <summary>
    /// Reacts to any device, not only pads. Added devices switch to pad navigation with a hidden,
    /// locked cursor; disconnected ones bring the mouse back. Other changes are ignored.
    /// </summary>
    private void OnDeviceChange(InputDevice device, InputDeviceChange change)
    {
            switch (change)
            {
                case InputDeviceChange.Added:

                    joystickConectado = true;
                    BotonDePanelActivo();
                    Cursor.visible = false;
                    Cursor.lockState = CursorLockMode.Locked;

                    print("Conectó el control");

                    break;
                case InputDeviceChange.Disconnected:

                    EventSystem.current.SetSelectedGameObject(null);
                    Cursor.visible = true;
                    Cursor.lockState = CursorLockMode.None;

                    print("Desenchufó");

                    break;
            }
    }

    /// <summary>
    /// The event is static and would otherwise call into a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        InputSystem.onDeviceChange -= OnDeviceChange;
    }
}
