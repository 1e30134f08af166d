/*
 * These tests exercise level progression and scene flow. Each test builds a scene through Host,
 * using the level prefab plus objects whose inspector fields are set by name. It then advances
 * frames or seconds and checks what the scripts did: active flags, destroyed objects, director
 * states, animator parameters, player position and PlayerPrefs. The helpers at the top build the
 * repeated pieces. These are triggers, paused directors, groups of four objects and a scene
 * loader. A sceneLoaded handler records every loaded scene name, so tests can assert the exact
 * order of scenes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;
using static Scene;

namespace Game.Tests
{
    public class LevelFlowTests
    {
        readonly List<string> loaded = new List<string>();
        /// <summary>
        /// The handler appends each scene name as it loads. For example, a flow of Intro then Carga
        /// leaves loaded as [Intro, Carga].
        /// </summary>
        public LevelFlowTests() { Host.Reset(); SceneManager.sceneLoaded += (s, m) => loaded.Add(s.name); }

        // The level prefab with the LevelManager's inspector fields set.
        static (ThirdPersonChar, LevelManager) Level(params (string, object)[] fields)
        {
            // Scene.Level builds the level prefab and returns its player. FindObjectOfType then
            // picks up the LevelManager inside that prefab, so the fields passed in override its
            // defaults.
            var p = Scene.Level("transition");
            var lm = Object.FindObjectOfType<LevelManager>();
            Set(lm, fields);
            return (p, lm);
        }
        static GameObject Trigger(string name)
        {
            var g = Obj(name);
            // A size of 2 centred on the object spans -1..1 on each axis. Moving the player 20
            // units away is therefore enough to leave it.
            Add<BoxCollider>(g, ("isTrigger", true), ("size", new Vector3(2, 2, 2)));
            return g;
        }
        static PlayableDirector Director(GameObject g) =>
            Add<PlayableDirector>(g, ("playableAsset", new PlayableAsset { duration = 20 }), ("playOnAwake", false));
        static GameObject[] Objs(string name, bool active = true) =>
            Enumerable.Range(0, 4).Select(i => { var g = Obj(name + i); g.SetActive(active); return g; }).ToArray();
        static Animator[] Animators(GameObject[] gs) => gs.Select(g => Add<Animator>(g)).ToArray();
        static GameObject[] Gos(IEnumerable<Component> cs) => cs.Select(c => c.gameObject).ToArray();
        static bool Playing(PlayableDirector d) => d.state == PlayState.Playing;
        /// <summary>
        /// The given fields are extended with a Crossfade animator as the transition and a
        /// transitionTime of 0.5 s.
        /// </summary>
        static cambioDeEscena Loader(params (string, object)[] fields) => Add<cambioDeEscena>(Obj("LevelLoader"),
            fields.Append(("transition", Add<Animator>(Obj("Crossfade")))).Append(("transitionTime", 0.5f)).ToArray());
        /// <summary>
        /// Only x and z are compared, so the height the player spawns at does not affect the
        /// position checks.
        /// </summary>
        static (float, float) XZ(Component c) => (c.transform.position.x, c.transform.position.z);

        [Fact]
        public void Level3OpensBoxesRaysTriggersAndTimelinesStepByStep()
        {
            ThirdPersonChar p = null; GameObject[] rayos = null, cajas = null, ocultos = null; PlayableDirector[] tl = null; Animator[] puertas = null;
            Host.Build(() =>
            {
                rayos = Objs("Rayo", false); cajas = Objs("Caja");
                tl = Objs("Timeline").Select(g => { Add<activar_Timeline>(g); return Director(g); }).ToArray();
                puertas = Animators(Objs("Puerta"));
                // Only Oculto goes into desactivarAlInicio through Skip(2). Astral and Marca are
                // found by their tags alone, yet the first frame must hide all three.
                ocultos = new[] { Obj("Astral", tag: "Astral"), Obj("Marca", tag: "ExplorationMark"), Obj("Oculto") };
                (p, _) = Level(("Nivel1", false), ("Nivel3", true), ("cam", new bool[4]), ("destruirAlConseguirSimbolos", new GameObject[0]),
                    ("rayoDeLuzSimbolo", rayos), ("cajaDeEnergia", cajas), ("cajaAnimator", Animators(cajas)), ("desactivarAlInicio", ocultos.Skip(2).ToArray()),
                    ("timelineTemplo", Gos(tl)), ("triggerDesactivarNivelTemplo", puertas.Select(a => Add<Interactuable>(a.gameObject, ("animacion", a), ("nombreAnimacion", "abrir"))).ToArray()));
            });
            Host.Frame();
            Assert.DoesNotContain(ocultos, o => o.activeSelf);
            // The first symbol, with no wings yet, must start the last timeline and save
            // TimelineTemplo00 as 1 within half a second.
            p.sumarSimbolo();
            Host.Run(0.5f);
            Assert.True(Playing(tl[3]) && PlayerPrefs.GetInt("TimelineTemplo00") == 1);
            // Each round adds one symbol and one wing. Round i must start timeline i and set
            // "abrir" on door i through its Interactuable. For example, round 0 starts tl[0] and
            // opens puertas[0].
            for (int i = 0; i < 3; i++)
            {
                p.sumarSimbolo(); p.sumarAlas();
                Host.Run(0.5f);
                Assert.True(Playing(tl[i]) && puertas[i].GetBool("abrir"));
            }
            // After three rounds, with four symbols and three wings: rays 0 and 2 are on, box 1 is
            // destroyed, and ray 3 is still off.
            Assert.True(rayos[0].activeSelf && rayos[2].activeSelf && cajas[1] == null && !rayos[3].activeSelf);
            // A fourth wing turns on ray 3, destroys box 3 and opens door 3.
            p.sumarAlas();
            Host.Run(0.5f);
            Assert.True(rayos[3].activeSelf && cajas[3] == null && puertas[3].GetBool("abrir"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void Level1WithFourSavedWingsStartsWithoutThem()
        {
            // Four wings are saved before Level 1 starts. The first frame must clear both the
            // player's count and the saved AlasGlobal.
            PlayerPrefs.SetInt("AlasGlobal", 4);
            ThirdPersonChar p = null;
            Host.Build(() => (p, _) = Level());
            Host.Frame();
            Assert.Equal(0, p.cantidadAlasRecolectadas);
            Assert.Equal(0, PlayerPrefs.GetInt("AlasGlobal"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void Level5StartsAtTheSavedAreaAndOpensItsBoxesByWings()
        {
            // The saved area, wing count and memory count together decide the spawn point, which
            // boxes and timelines are restored, and which doors stay hidden.
            PlayerPrefs.SetInt("Bosque", 1); PlayerPrefs.SetInt("AlasGlobal", 2); PlayerPrefs.SetInt("CantidadMemoriasRecolectadasBosque", 4);
            ThirdPersonChar p = null; GameObject[] rayos = null, cajas = null, puertas = null; PlayableDirector[] tl = null; Animator azul = null;
            Host.Build(() =>
            {
                rayos = Objs("Rayo", false); cajas = Objs("Caja"); puertas = Objs("Puerta", false);
                tl = Objs("Timeline").Select(Director).ToArray();
                azul = Add<Animator>(Obj("Azul", tag: "Azul"));
                (p, _) = Level(("Nivel1", false), ("Nivel5", true), ("rayoDeLuzSimbolo", rayos), ("cajaDeEnergia", cajas), ("cajaAnimator", Animators(cajas)),
                    ("timelineTemplo", Gos(tl)), ("triggerPuertas", puertas));
            });
            Host.Frame();
            Assert.Equal((385f, 295f), XZ(p));
            // With two wings saved, timelines 0 and 1 are playing and timeline 2 is not. Boxes 0,
            // 1 and 3 are destroyed while box 2 remains.
            Assert.True(azul.GetBool("escaneado") && Playing(tl[0]) && Playing(tl[1]) && !Playing(tl[2]));
            Assert.True(cajas[0] == null && cajas[1] == null && cajas[2] != null && cajas[3] == null);
            Assert.True(rayos[2].activeSelf && !puertas[0].activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void FinalLevelRevealsTriggersByCountRestingFadesMarksPromptsFollowThePad()
        {
            // A saved GameStyle of 1 is expected to show the keyboard prompt, hide the pad prompt
            // and hide the exploration mark on the first frame.
            PlayerPrefs.SetInt("GameStyle", 1);
            ThirdPersonChar p = null; LevelManager lm = null; GameObject[] triggers = null; GameObject marca = null, tecla = null, pad = null;
            Host.Build(() =>
            {
                triggers = Objs("Trigger", false);
                marca = Obj("Marca", tag: "ExplorationMark", position: new Vector3(0, 0, 505));
                Add<SpriteRenderer>(marca);
                tecla = Obj("Tecla", tag: "Teclado"); pad = Obj("Pad", tag: "Joystick");
                (p, lm) = Level(("Nivel1", false), ("final", true), ("TriggerParaActivar", triggers));
            });
            Host.Frame();
            Assert.True(tecla.activeSelf && !pad.activeSelf && !marca.activeSelf);
            // Each call counts one entry into the water trigger. Triggers 0, 1 and 2 appear once
            // the count reaches 2, 4 and 5. For example, n = 3 gives {true, false, false}.
            for (int n = 1; n <= 5; n++)
            {
                lm.cantidadVecesQueEntroEnTrigger(); // the water trigger's event
                Host.Frame();
                Assert.Equal(new[] { n >= 2, n >= 4, n >= 5 }, triggers.Take(3).Select(t => t.activeSelf));
            }
            p.descansando = true; // set by the resting animation
            // Plugging in a gamepad while resting must swap the keyboard prompt for the pad one
            // and reveal the mark.
            Host.PlugGamepad();
            Host.Run(0.04f);
            Assert.True(marca.activeSelf && pad.activeSelf && !tecla.activeSelf);
            // Precision 2 compares the value to two decimal places, so the mark's Alpha_ must have
            // reached 0.5 within 0.04 s.
            Assert.Equal(0.5f, marca.GetComponent<SpriteRenderer>().material.GetFloat("Alpha_"), 2);
            Assert.Empty(Host.Errors);
        }

        [Theory, InlineData("desierto", 288f, 1130f), InlineData("nivel5", 30f, 40f)]
        public void SpawnAtTheSavedTempleOrTunnelDropsTheIntroAndGivesControlBack(string nivel, float x, float z)
        {
            // The desert case saves PlayerPosition as the int 3, while the level 5 case saves it
            // as the string "Tunel". The field named by nivel is the one set to true on
            // PositionManager.
            if (nivel == "nivel5") PlayerPrefs.SetString("PlayerPosition", "Tunel"); else PlayerPrefs.SetInt("PlayerPosition", 3);
            ThirdPersonChar p = null; PlayableDirector intro = null; GameObject tunel = null;
            Host.Build(() =>
            {
                p = Scene.Level();
                intro = Director(Obj("TimelineInicio"));
                tunel = Obj("TriggerEscenaTunel");
                Add<PositionManager>(p.gameObject, (nivel, true), ("timelineAlInicio", intro), ("triggerEscenaTunel", tunel),
                    ("transformTunel", Obj("Tunel", position: new Vector3(30, 0, 40)).transform));
            });
            Host.Frame();
            // In the tunnel case the expected point (30, 40) is the position of the Tunel
            // transform.
            Assert.Equal((x, z), XZ(p));
            // On the first frame the intro director is destroyed and walking is blocked. The
            // tunnel scene trigger is active only in the desert case.
            Assert.True(intro == null && !p.puedeCaminar && tunel.activeSelf == (nivel == "desierto"));
            // Control returns within 0.35 s of the spawn.
            Host.Run(0.35f);
            Assert.True(p.puedeCaminar);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ScenesFollowFromTheVideoThroughTheTempleToTheCompleteEnding()
        {
            // These saved memory and fragment totals are the state under which the exit trigger
            // must go to nombreEscenaFinalCompleto rather than "Final".
            PlayerPrefs.SetInt("MemoriasGlobal", 14); PlayerPrefs.SetInt("CantidadFragmentosTotal", 30);
            Host.AddScene("Intro", () =>
            {
                Loader();
                var video = Add<VideoPlayer>(Obj("Video"), ("clip", new VideoClip { length = 1 }));
                Add<cambioEscenaVideo>(video.gameObject, ("VideoPlayer", video));
            });
            Host.AddScene("Carga", () => Add<LevelLoader>(Obj("LevelLoader")));
            Host.AddScene("Desierto", () =>
            {
                Level();
                Add<EscenasTP>(Trigger("TemploTP"), ("guardarPosicionDesierto", true), ("templo", "Templo02"), ("regalo", true), ("nombreRegalo", "Regalo"));
            });
            Host.AddScene("Regalo", () =>
            {
                Loader(); // the player alone: the managers came along from the desert
                var p = Obj("Player", tag: "Player");
                Add<CharacterController>(p); Add<PositionManager>(p);
                Add<Trigger_Escena>(Trigger("Salida"), ("escenaConNombre", true), ("nombreEscena", "Final"), ("nombreEscenaFinalCompleto", "FinalCompleto"));
            });
            Host.AddScene("Final"); Host.AddScene("FinalCompleto");
            Host.LoadScene(0);
            Host.Run(14f, 0.05f);
            // The video ends after 1 s and then loads the loader scene. The desert's temple
            // trigger saves the position and goes to the gift scene, and that scene's exit goes to
            // FinalCompleto. "Final" must never be loaded.
            Assert.Equal(new[] { "Intro", "Carga", "Desierto", "Regalo", "FinalCompleto" }, loaded);
            // The desert trigger must have saved PlayerPosition 2 and counted one gift.
            Assert.Equal((2, 1), (PlayerPrefs.GetInt("PlayerPosition"), PlayerPrefs.GetInt("CantidadRegalos")));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void PreloadedSceneWaitsForAllowThenTriggerAndIndexLoadsPlayTheTransitionFirst()
        {
            // This menu loader preloads its next scene and holds it until AllowCargarEscena is
            // called. After 3 s, therefore, only "Menu" has loaded.
            Host.AddScene("Menu", () => Loader(("cargarDuranteEscena", true), ("cargarEscenaAlFinalizarDialogo", true)));
            Host.AddScene("Nivel", () => { Level(); Add<Trigger_Escena>(Trigger("Salida")); });
            Host.AddScene("Tunel", () => Loader());
            Host.LoadScene(0);
            Host.Run(3f);
            Assert.Equal(new[] { "Menu" }, loaded);
            Object.FindObjectOfType<cambioDeEscena>().AllowCargarEscena();
            // One frame after the allow, the preloaded Nivel becomes the loaded scene.
            Host.Frame();
            Assert.Equal("Nivel", loaded.Last());
            // Nivel's Trigger_Escena has no fields set, so it loads the scene that follows it,
            // Tunel, within 3.2 s.
            Host.Run(3.2f);
            Assert.Equal("Tunel", loaded.Last());
            var loader = Object.FindObjectOfType<cambioDeEscena>();
            // LoadLevelIndex(0) first sets the transition's "Start" trigger and holds the current
            // scene. After 2 s Tunel is still the last scene loaded, and Menu arrives within the
            // next second.
            loader.LoadLevelIndex(0);
            Host.Run(2f);
            Assert.True(loader.transition.IsTriggerSet("Start") && loaded.Last() == "Tunel");
            Host.Run(1f);
            Assert.Equal(new[] { "Menu", "Nivel", "Tunel", "Menu" }, loaded);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TimelinePlaysOnEntryPausesForItsDialogueAndLeavingOrFire1OrSignalsEndIt()
        {
            ThirdPersonChar p = null; LevelManager lm = null; activar_Timeline at = null, alSalir = null, teclado = null;
            Host.Build(() =>
            {
                (p, lm) = Level();
                var caja = Obj("CajaDialogo", tag: "DialogoNormal");
                Add<DialogueManager>(caja, ("dialogueText", Text("Texto", caja.transform)), ("CajaDialogo", Add<Animator>(caja)), ("Fondo", Obj("Fondo", caja.transform)));
                at = Add<activar_Timeline>(Trigger("Timeline"), ("contieneDialogo", true), ("destruirTimeline", true));
                Add<DialogueTrigger>(Obj("TriggerDialogo_en", at.transform), ("dialogoNormal", true), ("activarCuandoEntra", true),
                    ("dialogue", new Dialogue { nombre = "Kou", oraciones = new[] { "Hola." } }));
                alSalir = Add<activar_Timeline>(Trigger("AlSalir"), ("activarAlSalir", true));
                teclado = Add<activar_Timeline>(Obj("Teclado"), ("activarConTeclado", true));
                foreach (var t in new[] { at, alSalir, teclado }) Director(t.gameObject);
            });
            Host.Frame();
            // The first frame starts the trigger's timeline and sets the level manager's
            // timelinePlaying flag. The exit-triggered timeline must not play yet.
            Assert.True(Playing(at.timeline) && lm.timelinePlaying && !Playing(alSalir.timeline));
            // The signal pauses the timeline, marks the player as talking and disables the
            // player's Animator while the dialogue shows.
            at.PausarTimelineMientrasDialogo(); // the timeline's signals
            Assert.True(!Playing(at.timeline) && p.isTalking && !p.GetComponent<Animator>().enabled);
            Host.Run(0.5f);
            // Pressing Accion after the dialogue has shown ends it, which resumes the timeline and
            // re-enables the Animator.
            Host.Press("Accion");
            Host.Frame();
            Assert.True(Playing(at.timeline) && p.GetComponent<Animator>().enabled);
            // Each TimelinePlaying call flips UIPantalla: the first call hides it and the second
            // shows it again.
            p.TimelinePlaying();
            Assert.False(p.UIPantalla.activeSelf);
            p.TimelinePlaying();
            Assert.True(p.UIPantalla.activeSelf);
            // At x = 20 the player is outside both 2-unit boxes. Leaving destroys the first
            // timeline, because destruirTimeline is set, and starts the one marked activarAlSalir.
            p.transform.position = new Vector3(20, 0, 0);
            Host.Frame();
            Assert.True(at == null && Playing(alSalir.timeline) && !Playing(teclado.timeline));
            // Fire1 starts only the timeline marked activarConTeclado.
            Host.Press("Fire1");
            Host.Frame();
            Assert.True(Playing(teclado.timeline));
            // DesactivarTimeline only deactivates the object, whereas DestruirTimelineSignal
            // destroys it. After both, the level manager reports no timeline playing.
            teclado.DesactivarTimeline();
            alSalir.DestruirTimelineSignal();
            Host.Frame();
            Assert.True(!teclado.gameObject.activeSelf && alSalir == null && !lm.timelinePlaying);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void MessagesShowInTurnWithControlAndVolumesOffThenTheTriggerGoes()
        {
            ThirdPersonChar p = null; GameObject t = null; GameObject[] m = null; HDAdditionalCameraData cam = null;
            Host.Build(() =>
            {
                p = Scene.Level();
                t = Trigger("Mensajes");
                // The two messages last 1 s and 2 s and both start inactive. ActivarMensajes shows
                // them one after another.
                var ms = new[] { 1f, 2f }.Select(d => Add<Mensaje>(Obj("Mensaje", t.transform), ("duracion", d))).ToArray();
                m = Gos(ms);
                foreach (var g in m) g.SetActive(false);
                Add<ActivarMensajes>(t, ("mensajes", ms));
                cam = Object.FindObjectOfType<HDAdditionalCameraData>();
            });
            Host.Frame();
            // While the first message shows, walking is off and the HD camera's volume layer mask
            // is cleared to 0.
            Assert.True(m[0].activeSelf && !m[1].activeSelf && !p.puedeCaminar && cam.volumeLayerMask == 0);
            Host.Run(1.1f);
            // After 1.1 s the first message's 1 s has passed and the second is showing.
            Assert.True(!m[0].activeSelf && m[1].activeSelf);
            Host.Run(2f);
            // The 2 s of the second message are over, so control and volume mask 1 return. The
            // trigger still exists at this point.
            Assert.True(!m[1].activeSelf && p.puedeCaminar && t != null && cam.volumeLayerMask == 1);
            // The trigger object is destroyed within the next 0.4 s.
            Host.Run(0.4f);
            Assert.True(t == null);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void LevelDebugWritesWingsAndSymbolsStopsSpawnAndHidesObjects()
        {
            // A saved position is present, so the test can show that desactivarPosiciónInicio
            // stops PositionManager from using it.
            PlayerPrefs.SetInt("PlayerPosition", 1);
            ThirdPersonChar p = null; GameObject timeline = null;
            Host.Build(() =>
            {
                p = Scene.Level();
                Add<PositionManager>(p.gameObject, ("desierto", true));
                timeline = Obj("TimelineInicio");
                Add<LevelDebug>(Obj("Debug"), ("debug", true), ("player", p), ("cantidadAlasDebug", 3), ("cantidadMemoriasDebug", 2), ("desactivarPosiciónInicio", true), ("desactivarObjetos", new[] { timeline }));
            });
            Host.Frame();
            // The debug wing count is written both to AlasGlobal and to the player.
            // cantidadMemoriasDebug becomes the player's Simbolo count.
            Assert.Equal((3, 3, 2), (PlayerPrefs.GetInt("AlasGlobal"), p.cantidadAlasRecolectadas, p.Simbolo));
            Assert.True(!p.GetComponent<PositionManager>().enabled && p.puedeCaminar && !timeline.activeSelf);
            Assert.Empty(Host.Errors);
        }
    }
}
