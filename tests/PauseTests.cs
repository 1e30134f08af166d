/*
 * Tests the pause menu in a one-scene build whose only level is registered as "Nivel 1" and loaded
 * before every test. Each test drives named input actions through the Host, advances frames or
 * seconds, and then checks what changed: time scale, the pause and settings panels, the camera,
 * the cursor, PlayerPrefs and the text of the cards. The shared Pausa and camera are captured once
 * the scene has loaded. Most tests end by checking that the Host recorded no errors.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using TMPro;
using Xunit;

namespace Game.Tests
{
    public class PauseTests
    {
        Pausa pausa;
        Camera cam;

        /// <summary>
        /// xUnit creates a new instance for each test, so each test starts from a reset host and a
        /// freshly loaded level.
        /// </summary>
        public PauseTests()
        {
            Host.Reset();
            Host.AddScene("Nivel 1", () => Scene.Level("button01", "buttonSfx"));
            Host.LoadScene(0);
            pausa = Object.FindObjectOfType<Pausa>();
            cam = Camera.main;
        }

        /// <summary>
        /// The press and the release happen on separate frames, so the action is seen held for one
        /// frame and released on the next.
        /// </summary>
        static void Tap(string action) { Host.Press(action); Host.Frame(); Host.Release(action); Host.Frame(); }
        /// <summary>
        /// Reads a GameObject field of the Pausa instance by its name as a string.
        /// </summary>
        GameObject Field(string name) => Scene.Get<GameObject>(pausa, name);

        /// <summary>
        /// Builds a card under parent. Its id is both the card's nombreID and its key in the
        /// "Cartas" localization table, and the back description "???" is what a card shows until
        /// it is unlocked.
        /// </summary>
        static CardDisplay Card(Transform parent, string id)
        {
            var go = new GameObject("Carta " + id, typeof(RectTransform));
            go.transform.SetParent(parent);
            var carta = ScriptableObject.CreateInstance<Cartas>();
            carta.nombreID = id;
            carta.nameKey = new LocalizedString("Cartas", id);
            carta.descripcionDorso = "???";
            carta.ImagenCarta = new Sprite();
            carta.ImagenCartaDorso = new Sprite();
            Scene.Add<Image>(go);
            Scene.Add<Button>(go);
            return Scene.Add<CardDisplay>(go, ("cartas", carta), ("descripcion", Scene.Text("Texto", go.transform)), ("ImagenCarta", go.GetComponent<Image>()));
        }

        [Fact]
        public void PausaActionPausesRefreshesCardsAndContinues()
        {
            // Registers Spanish text for key "Mano" and selects that locale, so the card's
            // localized name resolves to "La mano".
            Host.SetString("es", "Cartas", "Mano", "La mano");
            LocalizationSettings.SelectedLocale = Locale.CreateLocale("es");
            CardDisplay carta = null;
            // The card sits under the pause menu's panel, so opening the menu is what refreshes
            // it.
            Host.Build(() => carta = Card(Field("panel").transform, "Mano"));
            Host.Frame();
            Assert.Equal("???", carta.descripcion.text);
            // A PlayerPrefs key equal to the card id marks the card as unlocked, so the next pause
            // should show its localized name instead of "???".
            PlayerPrefs.SetInt("Mano", 1);

            Tap("Pausa");
            Host.Run(0.2f);
            Assert.Equal(0, Time.timeScale);
            Assert.True(Scene.Get<GameObject>(pausa, "pausa").activeSelf);
            Assert.False(cam.enabled);
            Assert.Equal("La mano", carta.descripcion.text);
            Assert.True(Cursor.visible);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);

            // A second tap resumes: time scale 1, pause panel hidden, camera enabled again.
            Tap("Pausa");
            Host.Run(0.5f);
            Assert.Equal(1, Time.timeScale);
            Assert.False(Scene.Get<GameObject>(pausa, "pausa").activeSelf);
            Assert.True(cam.enabled);

            Tap("Pausa"); Tap("Pausa"); // twice within 0.2 s
            Host.Run(0.6f);
            Assert.True(Time.timeScale == 1 && cam.enabled && !Scene.Get<GameObject>(pausa, "pausa").activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void WithAPadShouldersSwitchTabsAndCancelClosesSettings()
        {
            // With a gamepad plugged in, the pause menu also shows the joystick indications.
            Host.PlugGamepad();
            int memorias = 0, menu = 0;
            Scene.Get<Button>(pausa, "Memorias").onClick.AddListener(() => memorias++);
            Scene.Get<Button>(pausa, "Menu").onClick.AddListener(() => menu++);
            Tap("Pausa");
            Host.Run(0.3f);
            Assert.True(Field("joystickIndications").activeSelf);

            // The left shoulder acts like a click on the Memorias tab and moves the EventSystem
            // selection to its first gamepad item. The right shoulder clicks Menu.
            Tap("LB");
            Assert.Equal(1, memorias);
            Assert.Same(Scene.Get<Button>(pausa, "FirstSelectedMemoriasJoy").gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
            Tap("RB");
            Assert.Equal(1, menu);

            Field("panelSettings").SetActive(true);
            Tap("Cancel");
            Assert.False(Field("panelSettings").activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void SaveWritesTheSceneIndexAndShowsSavingForARealSecond()
        {
            // One frame runs first so the scene has started before Save is called.
            Host.Frame();
            GameObject saving = Scene.Get<GameObject>(pausa, "saving");
            // Time is frozen as it is while paused, so the saving indicator must measure its 1.05
            // s in unscaled time to go out.
            Time.timeScale = 0;
            pausa.Save();
            // The only registered scene has build index 0, which Save writes under levelInt.
            Assert.Equal(0, PlayerPrefs.GetInt("levelInt", -1));
            Assert.True(saving.activeSelf);
            Host.Run(1.05f);
            Assert.False(saving.activeSelf);

            pausa.Exit();
            Assert.True(Application.HasQuit);
            // Resetting from the prefs file reloads PlayerPrefs from disk, which shows that the
            // saved index outlived the quit.
            Host.Reset(Host.PrefsFile);
            Assert.Equal(0, PlayerPrefs.GetInt("levelInt", -1));
        }

        [Fact]
        public void CardsCopyIntoTheMenuComeToTheFrontAndClick()
        {
            CardDisplay a = null, b = null, menu = null;
            Host.Build(() =>
            {
                var mazo = Scene.Obj("Mazo");
                a = Card(mazo.transform, "Kou");
                b = Card(mazo.transform, "Collector");
                menu = Card(Scene.Obj("Menu").transform, "Menu");
                // Points card a at the menu card that CartaMenu fills in.
                Scene.Set(a, ("menuCarta", menu.gameObject));
            });
            Host.Frame();
            a.CartaMenu();
            // The menu card gets the same Cartas asset, the back description and the back sprite,
            // because card a is not unlocked.
            Assert.Same(a.cartas, menu.cartas);
            Assert.Equal("???", menu.descripcion.text);
            Assert.Same(a.cartas.ImagenCartaDorso, menu.GetComponent<Image>().sprite);

            // Card a is the first of the two children of Mazo. Selecting it moves it to the last
            // index, and in Unity UI the last sibling draws on top.
            Assert.Equal(0, a.transform.GetSiblingIndex());
            a.SelectCard();
            Assert.Equal(1, a.transform.GetSiblingIndex());

            int clicks = 0;
            a.GetComponent<Button>().onClick.AddListener(() => clicks++);
            // Click invokes the card's Button onClick exactly once.
            a.Click();
            Assert.Equal(1, clicks);
        }
    }
}
