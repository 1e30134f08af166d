/*
 * Drives small scenes through the Host and Scene helpers and checks what camera, billboard,
 * animation, tutorial-hint, trigger-switch and start-up components visibly do. Each test builds
 * its objects inside a setup callback and advances simulated time with Frame or Run. It moves the
 * player's transform directly to enter or leave trigger zones. It then reads back priorities,
 * animator parameters, transforms and global settings. Every test ends by asserting that
 * Host.Errors stayed empty, so a logged error fails it even when the other checks pass.
 */
using System;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // Cameras and visuals, tutorial hints, switches and timers, start-up settings.
    public class VisualsTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so resetting here gives every test a fresh
        /// Host before its own setup runs.
        /// </summary>
        public VisualsTests() { Host.Reset(); }

        /// <summary>
        /// Builds the standard level and lets the caller add objects inside the same build
        /// callback. It then advances one frame so start-up code has run before the test reads
        /// anything. The player is captured through the closure because Build only takes the
        /// callback.
        /// </summary>
        static ThirdPersonChar Level(Action<ThirdPersonChar> more)
        {
            ThirdPersonChar player = null;
            Host.Build(() => { player = Scene.Level(); more(player); });
            Host.Frame();
            return player;
        }

        /// <summary>
        /// The trigger box is 4 units on each side around the given position. A zone at (0, 1, 10)
        /// spans z 8 to 12 and y -1 to 3, so a player at (0, 0, 10) is inside and one at the origin
        /// is outside.
        /// </summary>
        static GameObject Zone(string name, Vector3 position)
        {
            var g = Scene.Obj(name, position: position);
            Scene.Add<BoxCollider>(g, ("isTrigger", true), ("size", new Vector3(4, 4, 4)));
            return g;
        }

        /// <summary>
        /// Compares by distance rather than per component, so the tolerance bounds the whole
        /// offset. The message prints both vectors on failure.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
            Assert.True(Vector3.Distance(expected, actual) < tolerance, $"{expected} != {actual}");

        /// <summary>
        /// Both virtual cameras start at priority 0, so the third-person camera stays active until
        /// the player walks into the zone. Three zone components are checked together on entry and
        /// reversed on exit.
        /// </summary>
        [Fact]
        public void CameraZonesGiveTheViewAndTheCameraFlagsWhileThePlayerIsInside()
        {
            CinemachineVirtualCamera zoneCam = null, talking = null;
            Transform npc = null, foco = null;
            var p = Level(pl =>
            {
                zoneCam = Scene.Add<CinemachineVirtualCamera>(Scene.Obj("ZoneCam", position: new Vector3(5, 6, 7)), ("m_Priority", 0));
                talking = Scene.Add<CinemachineVirtualCamera>(Scene.Obj("TalkingCam", tag: "Talking"), ("m_Priority", 0));
                npc = Scene.Obj("Npc", position: new Vector3(2, 0, 12)).transform;
                foco = Scene.Obj("Foco", position: new Vector3(0, 5, 30)).transform;
                var zona = Zone("Zona", new Vector3(0, 1, 10));
                Scene.Add<CameraTrigger>(zona, ("targetCamera", zoneCam));
                Scene.Add<Cinemachine_Target>(zona, ("target_transform", npc));
                Scene.Add<Trigger_cameraController>(zona, ("camAnim", pl.CameraController), ("close", true), ("focus", true),
                    ("target", foco), ("vCam", pl.ThirdPersonCam));
            });
            var (cam, brain) = (p.CameraController, Object.FindObjectOfType<CinemachineBrain>());
            // Before any movement the brain must show the player's own camera, which shows the
            // zone did not fire during build.
            Assert.Same(p.ThirdPersonCam, brain.ActiveVirtualCamera);

            p.transform.position = new Vector3(0, 0, 10);
            Host.Frame();
            // On entry the zone camera is raised to 1000, outranking the player camera, and the
            // brain switches to it within the same frame.
            Assert.Equal(1000, zoneCam.Priority);
            Assert.Same(zoneCam, brain.ActiveVirtualCamera);
            Near(zoneCam.transform.position, cam.transform.position);
            // The talking camera is reached only through its tag, and it must follow and look at
            // the zone's npc.
            Assert.True(talking.Follow == npc && talking.LookAt == npc);
            // The order is closeCam, upCam, focusCam. upCam stays false because only close and
            // focus were enabled on the zone.
            Assert.Equal((true, false, true), (cam.GetBool("closeCam"), cam.GetBool("upCam"), cam.GetBool("focusCam")));
            Assert.Same(foco, p.ThirdPersonCam.LookAt);

            // Leaving puts the priority back to 0 and the controller back at the third-person
            // camera. The LookAt set on entry is not rechecked.
            p.transform.position = Vector3.zero;
            Host.Frame();
            Assert.Equal(0, zoneCam.Priority);
            Near(p.ThirdPersonCam.transform.position, cam.transform.position);
            Assert.False(cam.GetBool("closeCam") || cam.GetBool("focusCam"));
            Assert.Empty(Host.Errors);
        }

        /// <summary>
        /// Unrelated visual components share one scene so they all run on the same simulated clock.
        /// The timeline comments give total elapsed time after each Run.
        /// </summary>
        [Fact]
        public void ObjectsFaceTheCameraOrbitRecolourAnimateAndFollowAnEnemyOnScreen()
        {
            Transform cartel = null, corazon = null, luna = null, hum = null, marcador = null;
            // Three frames at 3 fps give one frame per third of a second. At t = 0.1 the index is
            // 0, at t = 0.9 it is 2 (0.9 × 3 = 2.7), and at t = 1.3 the count 3.9 wraps back to
            // index 0.
            Texture2D[] frames = { new Texture2D(), new Texture2D(), new Texture2D() };
            RawImage gif = null;
            Animator planta = null, flor = null, ruina = null;
            Camera uiCam = null;
            var p = Level(pl =>
            {
                pl.ThirdPersonCam.transform.rotation = Quaternion.Euler(20, 30, 0);
                cartel = Scene.Add<Billboard>(Scene.Obj("Cartel", position: new Vector3(-5, 2, 0)), ("cam", pl.CameraController.transform)).transform;
                corazon = Scene.Add<LookAtCamera>(Scene.Obj("Corazon", position: new Vector3(4, 1, 6))).transform;
                // The moon starts 2 units along +x from its centre. A quarter turn is expected to
                // carry that offset to (0, 0, -2), giving (10, 0, -2).
                luna = Scene.Add<RotateAround>(Scene.Obj("Luna", position: new Vector3(12, 0, 0)),
                    ("objetoDelCentro", Scene.Obj("Centro", position: new Vector3(10, 0, 0)).transform), ("velocidadRotacion", 90f)).transform;
                Scene.Add<ColorChanger>(Scene.Obj("Colores"), ("tiempoCambioDeColores", 1f));
                gif = Scene.Add<Gif>(Scene.Add<RawImage>(Scene.Obj("Gif")).gameObject, ("frames", frames), ("fps", 3)).GetComponent<RawImage>();
                planta = Scene.Add<Animator>(Scene.Obj("Modelo", Scene.Add<RandomAnimation>(Scene.Obj("Planta")).transform));
                flor = Scene.Add<Animator>(Scene.Obj("Flor"));
                Scene.Add<RandomAnimation>(flor.gameObject, ("animatorEnParent", true));
                ruina = Scene.Add<Animator>(Scene.Obj("Ruina"));
                uiCam = Scene.Add<Camera>(Scene.Obj("UICam", position: new Vector3(100, 0, 0)));
                var canvas = Scene.Add<Canvas>(Scene.Obj("CanvasUI", position: new Vector3(100, 0, 10)), ("worldCamera", uiCam));
                hum = Scene.Obj("Hum", position: new Vector3(3, 4, 5)).transform;
                marcador = Scene.Add<Image>(Scene.Obj("Marcador", canvas.transform)).transform;
                Scene.Add<SeguirEnemigos>(marcador.gameObject, ("enemyToFollow", hum), ("canvas", canvas), ("followSpeed", 10f));
            });
            // Each plant must start strictly inside its clip and the two must differ. In one setup
            // the Animator sits on a child, in the other on the same object.
            Assert.True(planta.playbackTime is > 0 and < 1 && flor.playbackTime is > 0 and < 1 && planta.playbackTime != flor.playbackTime);
            // Ping and Ping_off toggle the "escaneado" bool immediately, with no frame in between.
            var scan = Scene.Add<Scannable>(ruina.gameObject, ("anim", ruina));
            scan.Ping();
            Assert.True(ruina.GetBool("escaneado"));
            scan.Ping_off();
            Assert.False(ruina.GetBool("escaneado"));

            var (cam, hd) = (Camera.main, Object.FindObjectOfType<HDAdditionalCameraData>());
            // The background keeps its default colour until movement input arrives.
            Assert.Equal(default(Color), hd.backgroundColorHDR); // the player stands still
            Host.SetValue("Movement", new Vector2(0, 1));
            Host.Run(0.08f); // t = 0.1
            Color primero = hd.backgroundColorHDR;
            Assert.True(primero != default(Color) && primero.a == 1 && gif.texture == frames[0]);
            Host.Run(0.8f); // t = 0.9
            Assert.Same(frames[2], gif.texture);
            Host.Run(0.1f); // t = 1.0: a quarter turn at 90 degrees a second
            Near(new Vector3(10, 0, -2), luna.position, 0.05f);
            // With a one-second interval, the colour picked at t = 0.1 must still hold at t = 1.0,
            // and a different one must appear by t = 1.3.
            Assert.Equal(primero, hd.backgroundColorHDR);
            Host.Run(0.3f); // t = 1.3
            Assert.NotEqual(primero, hd.backgroundColorHDR);
            Assert.Same(frames[0], gif.texture);

            // The billboard copies the camera's forward, whereas the heart's forward points from
            // itself toward the camera.
            Near(cam.transform.forward, cartel.forward);
            Near((cam.transform.position - corazon.position).normalized, corazon.forward);
            Vector3 v = cam.WorldToViewportPoint(hum.position), u = uiCam.WorldToViewportPoint(marcador.position);
            // Keeps the enemy on screen but outside the middle horizontal band, so a marker left
            // at the canvas centre cannot pass the next check.
            Assert.True(v.x is > 0 and < 0.45f or > 0.55f and < 1 && v.y is > 0 and < 1);
            // The marker must sit at the same viewport point in the UI camera as the enemy does in
            // the main camera, at depth 10, which is the canvas plane's distance from the UI
            // camera.
            Near(new Vector3(v.x, v.y, 10), new Vector3(u.x, u.y, marcador.position.z), 0.001f);
            Assert.Empty(Host.Errors);
        }

        /// <summary>
        /// Two hints are placed far away so their zones are never entered. They only test direct
        /// opening against the astral and hidden flags.
        /// </summary>
        [Fact]
        public void HintsScaleTheDevicesSpriteInUntilTheActionOrExitAndOpenOnCallForAHiddenOrAstralPlayer()
        {
            TutoManager tm = null;
            TutorialComponente pista = null, escondite = null, astral = null;
            var p = Level(pl =>
            {
                tm = Scene.Add<TutoManager>(Scene.Obj("TutoManager"));
                pista = Prefabs.Hint("Pista", new Vector3(0, 1, 20), AccionType.Accion);
                escondite = Prefabs.Hint("Escondite", new Vector3(50, 1, 50), AccionType.Accion);
                astral = Prefabs.Hint("Astral", new Vector3(-50, 1, 50), AccionType.Accion, soloAstral: true);
            });
            Transform teclado = pista.SpriteTutoTeclado.transform, joy = pista.SpriteTutoJoy.transform;
            // Both device sprites start at zero scale, so nothing shows until the player is in
            // range.
            Assert.Equal((Vector3.zero, Vector3.zero), (teclado.localScale, joy.localScale));

            p.transform.position = new Vector3(0, 0, 20);
            Host.Run(0.6f);
            // With no gamepad plugged, only the keyboard sprite grows to full size within 0.6 s.
            Near(Vector3.one, teclado.localScale);
            Assert.Equal(Vector3.zero, joy.localScale);
            // Using the action scales the sprite down and clears activo while the player is still
            // inside. The current tutorial is cleared only after leaving.
            Host.Press("Accion");
            Host.Run(0.6f);
            Host.Release("Accion");
            Near(Vector3.zero, teclado.localScale);
            Assert.False(tm.activo);
            p.transform.position = Vector3.zero;
            Host.Frame();
            Assert.Null(tm.tutorial);

            // Once a gamepad is present, the joystick sprite is used instead, and leaving shrinks
            // it without any action.
            Host.PlugGamepad();
            Host.Frame(); // InputManager sees the pad in its Update
            p.transform.position = new Vector3(0, 0, 20);
            Host.Run(0.6f);
            Near(Vector3.one, joy.localScale);
            p.transform.position = Vector3.zero;
            Host.Run(0.6f);
            Near(Vector3.zero, joy.localScale);
            Assert.Null(tm.tutorial);

            // The astral-only hint refuses while enAstral is false, and a normal hint refuses
            // while it is true.
            astral.AbrirTutorial();
            Assert.Null(tm.tutorial);
            p.enAstral = true;
            escondite.AbrirTutorial();
            Assert.Null(tm.tutorial);
            astral.AbrirTutorial();
            Assert.Same(astral, tm.tutorial);
            // Closing the astral hint first leaves the manager free, so the hidden player can then
            // open the normal hint.
            astral.CerrarTutorial();
            (p.enAstral, p.escondido) = (false, true);
            escondite.AbrirTutorial();
            Assert.Same(escondite, tm.tutorial);
            Assert.Empty(Host.Errors);
        }

        /// <summary>
        /// One tutorial is finished by using its button and then removed. The other is only walked
        /// out of.
        /// </summary>
        [Fact]
        public void TutorialOpensAfterItsDelayGoesWhenItsButtonIsUsedAndClosesOnLeaving()
        {
            Tutorial accion = null, correr = null;
            var p = Level(pl =>
            {
                accion = Prefabs.TutorialHint("TutoAccion", new Vector3(0, 1, 20), "Accion");
                correr = Prefabs.TutorialHint("TutoCorrer", new Vector3(20, 1, 0), "Correr");
            });
            Animator teclado = accion.anim_teclado;
            p.transform.position = new Vector3(0, 0, 20);
            // The panel opens between 0.9 and 1.1 s after entering.
            Host.Run(0.9f);
            Assert.False(teclado.GetBool("isOpen"));
            Host.Run(0.2f);
            Assert.True(teclado.GetBool("isOpen"));
            Host.Press("Accion");
            Host.Run(0.1f);
            Host.Release("Accion");
            // Using the button closes the panel and sets activo together.
            Assert.True(!teclado.GetBool("isOpen") && teclado.GetBool("activo"));
            Host.Run(2f);
            // Unity's overloaded equality makes a destroyed object compare equal to null, so this
            // checks that the used tutorial was destroyed within 2 s.
            Assert.True(accion == null);

            p.transform.position = new Vector3(20, 0, 0);
            Host.Run(1.1f);
            Assert.True(correr.anim_teclado.GetBool("isOpen"));
            // Leaving closes the second panel in one frame, but the object is kept because its
            // button was never used.
            p.transform.position = Vector3.zero;
            Host.Frame();
            Assert.True(!correr.anim_teclado.GetBool("isOpen") && correr != null);
            Assert.Empty(Host.Errors);
        }

        /// <summary>
        /// A bare tagged player with a collider replaces the full level, so only the switch and
        /// timer components react.
        /// </summary>
        [Fact]
        public void SwitchZonesTurnTheirListsOnAndOffAndTimersDestroy()
        {
            GameObject player = null, puente = null, muro = null, niebla = null, zona = null, oculto = null, derrumbe = null, caida = null;
            GameObject[] rocas = null;
            Host.Build(() =>
            {
                player = Scene.Obj("Player", tag: "Player", position: new Vector3(0, 0, -10));
                Scene.Add<BoxCollider>(player);
                // The bridge starts hidden so entering the zone can show it being switched on.
                puente = Scene.Hidden(Scene.Obj("Puente"));
                muro = Scene.Obj("Muro");
                niebla = Scene.Obj("Niebla");
                zona = Zone("Zona", Vector3.zero);
                Scene.Add<ActivarDesactivar>(zona, ("Activar", new[] { puente }), ("Desactivar", new[] { muro }),
                    ("DesactivarAlSalir", new[] { niebla }), ("destruirTriggerAlSalir", true), ("desactivarAlSalir", true));
                oculto = Scene.Add<DesactivarAlInicio>(Scene.Obj("Oculto")).gameObject;
                derrumbe = Zone("Derrumbe", new Vector3(20, 0, 0));
                Scene.Add<destruir_Trigger>(derrumbe, ("tiempoAutodestruccion", 1f));
                rocas = new[] { Scene.Obj("Roca1"), Scene.Obj("Roca2") };
                // Both timed zones sit at (20, 0, 0), so one move starts both timers together.
                caida = Zone("Caida", new Vector3(20, 0, 0));
                Scene.Add<destruir_Objeto>(caida, ("tiempoAutodestruccion", 2f), ("Objetos", rocas));
            });
            Host.Frame();
            Assert.False(oculto.activeSelf || puente.activeSelf);

            player.transform.position = Vector3.zero;
            Host.Frame();
            // While inside, the fog stays on and the zone still exists, because both are only
            // acted on at exit.
            Assert.True(puente.activeSelf && !muro.activeSelf && niebla.activeSelf && zona != null);
            player.transform.position = new Vector3(20, 0, 0);
            Host.Frame();
            // Leaving turns the fog off and destroys the switch zone in the same frame.
            Assert.True(!niebla.activeSelf && zona == null);
            Host.Run(0.9f);
            Assert.True(derrumbe != null);
            Host.Run(0.2f);
            // At 1.1 s the one-second zone is gone, while the two-second zone and its rocks remain
            // until about 2.1 s.
            Assert.True(derrumbe == null && rocas[0] != null && caida != null);
            Host.Run(1f);
            Assert.True(rocas[0] == null && rocas[1] == null && caida == null);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void StartUpLocksTheCursorCapsFramesAndKeepsOneFrameRateAndDontDestroyAcrossScenes()
        {
            // vSync is set beforehand so the check below shows start-up code turning it off.
            QualitySettings.vSyncCount = 1;
            GameObject guardado = null, suelo = null;
            Host.AddScene("Menu", () =>
            {
                Scene.Add<lockCursor>(Scene.Obj("Cursor"));
                Scene.Add<LimitFrames>(Scene.Obj("Frames"));
                guardado = Scene.Add<DontDestroy>(Scene.Obj("Guardado")).gameObject;
                suelo = Scene.Obj("Suelo");
            });
            Host.AddScene("Nivel", () => Scene.Add<FrameRate>(Scene.Obj("FrameRate")));
            Host.LoadScene(0);
            // The menu locks and hides the cursor, disables vSync and targets 60 frames per
            // second.
            Assert.Equal((CursorLockMode.Locked, false, 0, 60), (Cursor.lockState, Cursor.visible, QualitySettings.vSyncCount, Application.targetFrameRate));

            (QualitySettings.vSyncCount, Application.targetFrameRate) = (1, -1);
            // Both values are reset first, so 0 and 60 afterwards must come from FrameRate.
            Host.LoadScene(1);
            Assert.Equal((0, 60), (QualitySettings.vSyncCount, Application.targetFrameRate));
            var primero = FrameRate.instance;
            // The DontDestroy object survives the scene change, while an ordinary menu object is
            // destroyed.
            Assert.True(primero != null && guardado != null && suelo == null);
            // Reloading creates a second FrameRate, and after one frame only the first instance
            // may remain.
            Host.LoadScene(1);
            Host.Frame();
            Assert.True(Object.FindObjectsOfType<FrameRate>().Single() == primero && guardado != null);

            var d = BoidHelper.directions;
            // The 300 directions are unit length with strictly falling z. They start straight
            // forward and end with z between -0.994 and -0.992.
            Assert.True(d.Length == 300 && d.All(v => Math.Abs(v.magnitude - 1) < 1e-3f) && d.Zip(d.Skip(1), (a, b) => b.z < a.z).All(x => x));
            Near(Vector3.forward, d[0]);
            Assert.InRange(d[299].z, -0.994f, -0.992f);
            Assert.Empty(Host.Errors);
        }
    }
}
