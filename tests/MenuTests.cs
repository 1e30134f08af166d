/*
 * These tests drive the main menu. Each test builds the menu scene by hand, with its buttons,
 * dropdowns, sliders, tabs and panel directors wired to the same handlers the real scene uses.
 * They then click, change values, press actions or plug a gamepad, and check the settings applied,
 * PlayerPrefs, selection, cursor and scene changes. The Menu and Level builders fill the fields
 * below, which the tests read afterwards. Open must run before a test touches those fields. The
 * settings test reuses one prefs file across two Host.Reset calls, so the second Open sees what
 * the first run saved.
 */
using System.IO;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so every test starts from Host.Reset.
        /// </summary>
        public MenuTests() { Host.Reset(); }

        // The build: 0 the main menu as its scene wires it, 1 the intro, 2 a level with a dialogue timeline.
        NewGame menu; InputActionAsset actions; AudioManager audio; AudioMixer mixer; CinemachineFreeLook cam;
        TMP_Dropdown quality, resolution, pantalla, vsync, lang, cursorLock, style;
        Slider music, sfx; Toggle invert; PlayableDirector[] paneles;
        Button newGame, load, exit, link, options, close, reset, tabControls;
        GameObject noLoad, settings, general, controls, padHints, keyPrompt, padPrompt;
        DialogueTrigger en, es; activar_Timeline timeline;
        /// <summary>
        /// The saved rebind moves Player/Accion to the F key. The tests expect "&lt;Keyboard&gt;/f"
        /// while it is applied and "&lt;Keyboard&gt;/e" after the reset button.
        /// </summary>
        const string Rebinds = "{\"bindings\":[{\"action\":\"Player/Accion\",\"id\":\"r1\",\"path\":\"<Keyboard>/f\"}]}";

        /// <summary>
        /// Scenes are registered in build order: Menu is 0, Intro is 1 and "Nivel 1" is 2. Only the
        /// menu is loaded here.
        /// </summary>
        void Open()
        {
            Host.AddScene("Menu", Menu); Host.AddScene("Intro"); Host.AddScene("Nivel 1", Level);
            Host.LoadScene(0);
        }
        /// <summary>
        /// Arguments are alternating field-name and value pairs, so the count must be even or fv[i
        /// + 1] goes out of range.
        /// </summary>
        static void Set(object o, params object[] fv)
        {
            for (int i = 0; i < fv.Length; i += 2)
                Scene.Set(o, ((string)fv[i], fv[i + 1]));
        }
        /// <summary>
        /// An existing component of type T is reused before a new one is added. This is why Obj can
        /// ask for a Transform, which every GameObject already has.
        /// </summary>
        static T Add<T>(string name, Object parent = null, bool active = true) where T : Component
        {
            var g = new GameObject(name);
            // The parent may be a GameObject or a Component. Any other Object fails the cast.
            if (parent != null) g.transform.SetParent(parent is GameObject p ? p.transform : ((Component)parent).transform);
            g.SetActive(active);
            return g.GetComponent<T>() ?? g.AddComponent<T>();
        }
        static GameObject Obj(string name, Object parent, bool active = true) => Add<Transform>(name, parent, active).gameObject;
        static Button Btn(string name, Object parent, params UnityAction[] click)
        {
            var b = Add<Button>(name, parent);
            foreach (var c in click) b.onClick.AddListener(c);
            return b;
        }
        /// <summary>
        /// Every listener runs on each change. For example, the language dropdown updates both
        /// NewGame and LenguajePrefs.
        /// </summary>
        static TMP_Dropdown Drop(Object parent, int options, params UnityAction<int>[] set)
        {
            var d = Add<TMP_Dropdown>("Dropdown", parent);
            for (int i = 0; i < options; i++) d.options.Add(new TMP_Dropdown.OptionData("Option " + i));
            foreach (var s in set) d.onValueChanged.AddListener(s);
            return d;
        }
        /// <summary>
        /// The slider range is -80 to 0, which covers the -20 and -10 used by ChooseSettings.
        /// </summary>
        static Slider Volume(Object parent, UnityAction<float> set)
        {
            var s = Add<Slider>("Slider", parent);
            s.minValue = -80; s.maxValue = 0; s.onValueChanged.AddListener(set);
            return s;
        }
        /// <summary>
        /// The BoxCollider gives On() a collider whose enabled flag shows whether the trigger is
        /// switched on.
        /// </summary>
        static DialogueTrigger Trigger(string name, Object parent = null)
        {
            var t = Add<DialogueTrigger>(name, parent);
            t.dialogoNormal = true; t.gameObject.AddComponent<BoxCollider>();
            return t;
        }

        void Menu()
        {
            // The same action asset goes to PlayerInput, InputManager and ResetAllBindings. The
            // tests read bindings from it too.
            actions = new PlayerControls().asset;
            var input = Add<PlayerInput>("InputManager").gameObject.AddComponent<InputManager>();
            input.GetComponent<PlayerInput>().actions = input.actions = actions;
            audio = Add<AudioManager>("AudioManager");
            // Order matters: index 0 is checked after New Game and index 1 after Exit.
            audio.sounds = new[] { new Sound { name = "menuNewGame", pitch = 1 }, new Sound { name = "menuSelection", pitch = 1 } };
            Add<EventSystem>("EventSystem");
            var loader = Add<cambioDeEscena>("LevelLoader");
            loader.transition = loader.gameObject.AddComponent<Animator>();
            Set(loader, "menu", true);
            Add<DialogueManager>("DialogoNormal").tag = "DialogoNormal";
            en = Trigger("Dialogo_en"); es = Trigger("Dialogo_es");
            var lenguaje = Add<LenguajePrefs>("Lenguaje");
            lenguaje.menu = true;
            Set(lenguaje, "english", new[] { en.gameObject }, "español", new[] { es.gameObject });
            cam = Add<CinemachineFreeLook>("FreeLook");
            // The camera starts inverted, so the tests can see the saved InvertY value overwrite
            // it.
            cam.m_YAxis.m_InvertInput = true;
            mixer = new AudioMixer();

            menu = Add<NewGame>("Canvas");
            var main = Obj("PanelPrincipal", menu);
            newGame = Btn("Nueva", main, menu.NewGameBtn);
            load = Btn("Cargar", main, menu.LoadGame);
            // The load button starts hidden. NewGame chooses between it and CargarInactivo from
            // the saved progress.
            load.gameObject.SetActive(false);
            noLoad = Obj("CargarInactivo", main);
            exit = Btn("Salir", main, menu.ExitGameBtn);
            var url = Add<OpenURL>("Link", main);
            url.Url = "https://example.org";
            link = Btn("Link", url, url.Open);
            // Director 0 opens the options panel and director 1 closes it. Neither plays on awake.
            paneles = new[] { Add<PlayableDirector>("AbrirOpciones"), Add<PlayableDirector>("CerrarOpciones") };
            foreach (var p in paneles) { p.playOnAwake = false; p.playableAsset = ScriptableObject.CreateInstance<PlayableAsset>(); }

            settings = Obj("PanelSettings", menu, false);
            options = Btn("Opciones", main, () => menu.ActivePanel(0), () => settings.SetActive(true));
            // Closing also calls InvertY. The tests see the camera's invert flag become the
            // opposite of the toggle afterwards.
            close = Btn("Cerrar", settings, () => menu.ActivePanel(1), () => menu.closePanel(0), input.InvertY);
            settings.AddComponent<InvertYSaveLoad>();
            general = Obj("General", settings);
            controls = Obj("Controles", settings, false);
            padHints = Obj("IndicacionesJoystick", settings);
            var tabGeneral = Btn("TabGeneral", settings, () => general.SetActive(true), () => controls.SetActive(false));
            tabControls = Btn("TabControles", settings, () => controls.SetActive(true), () => general.SetActive(false));
            tabGeneral.gameObject.AddComponent<Animator>(); tabControls.gameObject.AddComponent<Animator>();
            // SettingsManager gets both tabs and both panels, so LB and RB can switch them.
            Set(settings.AddComponent<SettingsManager>(), "general", tabGeneral, "controls", tabControls,
                "panelGeneral", general, "panelControl", controls, "joystickIndications", padHints);

            quality = Drop(general, 3, menu.SetQuality);
            // The quality dropdown and the reset button are the two objects tagged "Domo". They
            // are the ones the pad test later finds selected in the general and controls tabs.
            quality.tag = "Domo";
            // This dropdown has no options, so index 0 is the only value ChooseSettings can give
            // it.
            resolution = Drop(general, 0, menu.SetResolution);
            // The display-mode dropdown gets no listener of its own here.
            pantalla = Drop(general, 3);
            vsync = Drop(general, 2, menu.SetVSync);
            lang = Drop(general, 2, menu.SetLanguage, lenguaje.SetLanguage);
            cursorLock = Drop(general, 2, menu.SetCursorUnlocked);
            style = Drop(general, 2, menu.SetGameStyle);
            music = Volume(general, menu.SetMusic); sfx = Volume(general, menu.SetSFX);
            invert = Add<Toggle>("InvertY", general);
            invert.onValueChanged.AddListener(menu.SetMouseY);

            keyPrompt = Obj("Teclado", controls); padPrompt = Obj("Joystick", controls);
            Set(controls.AddComponent<ControlUI>(), "teclado", keyPrompt, "joystick", padPrompt);
            var resetAll = Add<ResetAllBindings>("Reset", controls);
            Set(resetAll, "inputActions", actions);
            reset = Btn("Reset", resetAll, resetAll.ResetBindings);
            reset.tag = "Domo";

            // Several fields differ only in capitalisation, such as resolutionDropdown and
            // ResolutionDropdown, and each pair points at the same control.
            Set(menu, "menu", true, "resolutionDropdown", resolution, "pantallaDropdown", pantalla, "paneles", paneles,
                "loadActive", load.gameObject, "loadInactive", noLoad, "panelPrincipal", main, "panelSettings", settings,
                "mixerMusic", mixer, "botonDefault", newGame, "QualityDropdown", quality, "ResolutionDropdown", resolution,
                "PantallaDropdown", pantalla, "VSyncDropdown", vsync, "LangDropdown", lang, "musicSlider", music,
                "SFXSlider", sfx, "cursorLockDropDown", cursorLock, "gameStyleDropdown", style, "InvertYToggle", invert);
        }

        void Level()
        {
            Add<Transform>("Player").tag = "Player";
            Add<PlayerInput>("InputManager").gameObject.AddComponent<InputManager>(); // the level's own, gone after the menu's
            Add<DialogueManager>("DialogoNormal").tag = "DialogoNormal";
            timeline = Add<activar_Timeline>("Timeline");
            timeline.gameObject.AddComponent<PlayableDirector>();
            timeline.contieneDialogo = true;
            // Both language variants sit under the timeline, which has to pick one as its
            // triggerDialogo.
            Trigger("TriggerDialogo_en", timeline); Trigger("TriggerDialogo_esp", timeline);
        }

        void ChooseSettings()
        {
            // Every value here is non-zero except the resolution, so the settings keys read back
            // as non-zero while GameResolution stays 0.
            quality.value = 2; resolution.value = 0; pantalla.value = 2; vsync.value = 1; lang.value = 1;
            cursorLock.value = 1; style.value = 1; invert.isOn = true; music.value = -20; sfx.value = -10;
        }
        /// <summary>
        /// The action is held for exactly one frame and released afterwards.
        /// </summary>
        static void Tap(string action) { Host.Press(action); Host.Frame(); Host.Release(action); }
        /// <summary>
        /// The pair is the trigger script's enabled flag followed by its collider's enabled flag.
        /// </summary>
        static (bool, bool) On(DialogueTrigger t) => (t.enabled, t.GetComponent<Collider>().enabled);
        static GameObject Selected => EventSystem.current.currentSelectedGameObject;

        [Fact]
        public void NewGameKeepsEverySettingDropsProgressAndLoadsTheNextScene()
        {
            // Saved progress and rebinds are set before the menu opens. New Game must drop the
            // first and keep the second.
            PlayerPrefs.SetInt("levelInt", 2); PlayerPrefs.SetInt("AlasGlobal", 5);
            PlayerPrefs.SetString("rebinds", Rebinds); PlayerPrefs.SetString("selected-locale", "es");
            Open();
            Host.Frame();
            ChooseSettings();
            var keys = new[] { "GameQuality", "GamePantalla", "GameVsync", "GameLang", "lenguaje", "CursorLockValue", "GameStyle", "InvertY" };
            var kept = keys.Select(k => PlayerPrefs.GetInt(k)).ToArray();
            Assert.DoesNotContain(0, kept);

            newGame.onClick.Invoke();
            // New Game plays the menuNewGame sound at once, before any frame runs.
            Assert.True(audio.sounds[0].source.isPlaying);
            Host.Run(1);
            Assert.Equal(kept, keys.Select(k => PlayerPrefs.GetInt(k)).ToArray());
            Assert.Equal((0, -20f, -10f), (PlayerPrefs.GetInt("GameResolution"), PlayerPrefs.GetFloat("GameMusic"), PlayerPrefs.GetFloat("GameSFX")));
            Assert.Equal((Rebinds, "es"), (PlayerPrefs.GetString("rebinds"), PlayerPrefs.GetString("selected-locale")));
            Assert.False(PlayerPrefs.HasKey("levelInt") || PlayerPrefs.HasKey("AlasGlobal"));
            // After 1 s only the transition's Start trigger is set. The intro scene arrives after
            // the next 7.5 s.
            Assert.True(GameObject.Find("LevelLoader").GetComponent<Animator>().IsTriggerSet("Start"));
            Host.Run(7.5f);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void LoadGameShowsForASavedLevelUnlessTheGameWasFinishedAndLoadsIt()
        {
            PlayerPrefs.SetInt("levelInt", 2);
            Open();
            // A saved levelInt shows the load button and hides its inactive placeholder.
            Assert.Equal((true, false), (load.gameObject.activeSelf, noLoad.activeSelf));
            load.onClick.Invoke();
            Host.Frame();
            Assert.Equal("Nivel 1", SceneManager.GetActiveScene().name);
            Host.Frame();
            // After the level has loaded, only one InputManager remains and it reports zero
            // movement.
            Assert.Equal(Vector2.zero, Assert.Single(Object.FindObjectsOfType<InputManager>()).GetPlayerMovement());
            Assert.Empty(Host.Errors);

            // The second half starts fresh. The same levelInt plus a saved ending must keep the
            // load button hidden.
            Host.Reset();
            PlayerPrefs.SetInt("levelInt", 2); PlayerPrefs.SetString("Final", "NORMAL_ENDING");
            Open();
            Assert.Equal((false, true), (load.gameObject.activeSelf, noLoad.activeSelf));
        }

        [Fact]
        public void SettingsApplyStoreAndShowAgainAfterARestart()
        {
            string path = Path.Combine(Path.GetTempPath(), "menutests-prefs.txt");
            File.Delete(path);
            // The prefs live in this file, and the second Host.Reset with the same path reads it
            // back as a restarted game would.
            Host.Reset(path);
            PlayerPrefs.SetString("rebinds", Rebinds);
            Open();
            Host.Frame();
            Assert.Equal("<Keyboard>/f", actions["Accion"].bindings[0].effectivePath);
            options.onClick.Invoke();
            ChooseSettings();
            Assert.Equal((2, 1), (QualitySettings.qualityLevel, QualitySettings.vSyncCount));
            // Resolution index 0 is expected to give a width of 1280, and display mode 2 to give
            // Windowed.
            Assert.Equal((1280, FullScreenMode.Windowed), (Screen.currentResolution.width, Screen.fullScreenMode));
            Assert.True(mixer.GetFloat("MusicVol", out float m) && m == -20 && mixer.GetFloat("SFXVol", out float s) && s == -10);
            close.onClick.Invoke();
            // The toggle is on, and closing the panel leaves the camera not inverted.
            Assert.False(cam.m_YAxis.m_InvertInput);
            reset.onClick.Invoke();
            Assert.Equal("<Keyboard>/e", actions["Accion"].bindings[0].effectivePath);
            // Exit runs here so the menu writes its state before the restart below.
            exit.onClick.Invoke();

            Host.Reset(path);
            Open();
            Host.Frame();
            // The resolution dropdown is left out of this check. Every other dropdown shows its
            // saved value again.
            Assert.Equal((2, 2, 1, 1, 1), (quality.value, pantalla.value, vsync.value, cursorLock.value, style.value));
            Assert.Equal((2, 1), (QualitySettings.qualityLevel, QualitySettings.vSyncCount));
            Assert.Equal((-20f, -10f), (music.value, sfx.value));
            Assert.True(mixer.GetFloat("MusicVol", out m) && m == -20);
            // The restored toggle is on while the camera is not inverted, which matches how
            // closing the panel left them.
            Assert.Equal((true, false), (invert.isOn, cam.m_YAxis.m_InvertInput));
            options.onClick.Invoke();
            // Unticking the toggle and hiding the panel flips the camera back to inverted.
            invert.isOn = false;
            settings.SetActive(false); // the closing timeline hides the panel
            Assert.True(cam.m_YAxis.m_InvertInput);
            Assert.Empty(Host.Errors);
            File.Delete(path);
        }

        [Fact]
        public void SavedInvertYOffTurnsOffAToggleLeftOnInTheScene()
        {
            // The toggle is ticked in the scene but InvertY was never saved.
            Host.AddScene("Menu", () => { Menu(); Scene.Set(invert, ("on", true)); }); // ticked in the scene file
            Host.LoadScene(0);
            // Loading reads the unset pref as 0, unticks the toggle and leaves the camera
            // inverted.
            Assert.Equal((false, 0, true), (invert.isOn, PlayerPrefs.GetInt("InvertY"), cam.m_YAxis.m_InvertInput));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void PadOrKeyboardDrivesSelectionCursorTabsAndPrompts()
        {
            Open();
            Host.Frame();
            options.onClick.Invoke();
            // Pad hints stay hidden while no gamepad is connected.
            Assert.False(padHints.activeSelf);
            tabControls.onClick.Invoke();
            Assert.Equal((true, false), (keyPrompt.activeSelf, padPrompt.activeSelf));
            // With keyboard and mouse, nothing is selected.
            Assert.Null(Selected);

            // Plugging a pad hides and locks the cursor. It selects the reset button, because the
            // controls tab is open.
            var pad = Host.PlugGamepad();
            Assert.Equal((false, CursorLockMode.Locked), (Cursor.visible, Cursor.lockState));
            Assert.Same(reset.gameObject, Selected);
            Host.Frame();
            Assert.True(InputManager.Instance.joystickConectado);
            // LB goes back to the general tab and selects its quality dropdown.
            Tap("LB");
            Assert.True(general.activeSelf && !controls.activeSelf);
            Assert.Same(quality.gameObject, Selected);
            Tap("RB");
            Assert.True(controls.activeSelf && !general.activeSelf);
            // On the controls tab the pad prompt replaces the keyboard prompt.
            Assert.Equal((false, true), (keyPrompt.activeSelf, padPrompt.activeSelf));
            // Cancel plays the closing director and pauses the opening one. On the next frame the
            // New Game button is selected.
            Tap("Cancel");
            Assert.Equal((PlayState.Playing, PlayState.Paused), (paneles[1].state, paneles[0].state));
            Host.Frame();
            Assert.Same(newGame.gameObject, Selected);
            settings.SetActive(false); // the closing timeline hides the panel
            options.onClick.Invoke();
            // Reopening the options with a pad connected shows the pad hints.
            Assert.True(padHints.activeSelf);

            // Passing the pad returned earlier disconnects it: the selection clears, the cursor is
            // freed, and joystickConectado goes false after a frame.
            Host.PlugGamepad(pad);
            Assert.Null(Selected);
            Assert.Equal((true, CursorLockMode.None), (Cursor.visible, Cursor.lockState));
            Host.Frame();
            Assert.False(InputManager.Instance.joystickConectado);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void LanguageSwitchesDialogueTriggersAndPicksTheTimelineDialogue()
        {
            Open(); // lenguaje unset reads as 0: English
            Host.Frame();
            // In English the English trigger and its collider are on, and both parts of the
            // Spanish trigger are off.
            Assert.Equal(((true, true), (false, false)), (On(en), On(es)));
            // One frame after the dropdown changes, the choice is saved as 1 and the two triggers
            // swap.
            lang.value = 1;
            Host.Frame();
            Assert.Equal(1, PlayerPrefs.GetInt("lenguaje"));
            Assert.Equal(((false, false), (true, true)), (On(en), On(es)));

            // The timeline in scene 2 must then pick the Spanish trigger from its children.
            Host.LoadScene(2);
            Host.Frame();
            Assert.Equal("TriggerDialogo_esp", timeline.triggerDialogo.name);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void LinkOpensItsUrlAndExitQuits()
        {
            Open();
            // The link button passes its Url to Application, which records it in OpenedURLs.
            link.onClick.Invoke();
            Assert.Equal(new[] { "https://example.org" }, Application.OpenedURLs);
            // Exit quits the application and also plays the menuSelection sound, which is sound
            // index 1.
            exit.onClick.Invoke();
            Assert.True(Application.HasQuit);
            Assert.True(audio.sounds[1].source.isPlaying);
            Assert.Empty(Host.Errors);
        }
    }
}
