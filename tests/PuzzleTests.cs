/*
 * Tests the puzzles of the astral mode and the level objects the player touches. The player
 * carries and throws cubes inside the red radar. Mechanisms, puzzles and fragments are scanned or
 * solved. Interactuables swap objects and set the last torii, platforms carry the player, and
 * water rises. Most levels put the player in a prism at the origin with a red radar of radius 30.
 * Small builders create spheres, triggers, puzzles, mechanisms and interactuables, and helpers
 * wrap input, sound checks and vector tolerance. Several tests save PlayerPrefs and reload them
 * from a file to check what persists.
 */
using System;
using Steamworks;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.VFX;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class PuzzleTests
    {
        public PuzzleTests() { Host.Reset(); }

        // An astral level: the player stands in a prism that opens the red radar (tagged Esfera, as in the game).
        static ThirdPersonChar Astral(params string[] sounds)
        {
            // The prism at the origin is where the player stands, so the level starts in astral
            // mode with the red radar open.
            var p = Scene.Level(sounds); Scene.RedRadar(p, 30, ("Poder", false)); Scene.Prism(Vector3.zero); return p;
        }

        // A blue or red sphere of fixed size (Radar).
        static Radar Esfera(Vector3 pos, bool azul)
        {
            var g = Scene.Obj("Radar", tag: "Esfera", position: pos);
            Scene.Add<SphereCollider>(g, ("isTrigger", true));
            // azul and rojo are set as opposites, and the current, minimum and maximum scan
            // distances are all 4.
            return Scene.Add<Radar>(g, ("decal", Scene.Add<DecalProjector>(g)), ("azul", azul), ("rojo", !azul),
                ("ScanDistance", 4f), ("minScanDistance", 4f), ("maxScanDistance", 4f));
        }

        static GameObject Trigger(string name, Vector3 pos, float size = 2)
        {
            var g = Scene.Obj(name, position: pos);
            // The box's center is raised by half its size, so the trigger spans from the ground up
            // to size. The Animator is where the tests read its bools.
            Scene.Add<BoxCollider>(g, ("isTrigger", true), ("size", Vector3.one * size), ("center", new Vector3(0, size / 2, 0)));
            Scene.Add<Animator>(g);
            return g;
        }

        static Animator Anim(Component c) => c.GetComponent<Animator>();
        /// <summary>
        /// Looks up an AudioManager sound by name. A name that is not in the list makes Array.Find
        /// return null, and the access then throws.
        /// </summary>
        static bool Playing(string sound) => Array.Find(AudioManager.instance.sounds, s => s.name == sound).source.isPlaying;
        /// <summary>
        /// Passes when the straight-line distance is under the tolerance, and prints the actual
        /// vector on failure.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f) =>
            Assert.True(Vector3.Distance(expected, actual) < tolerance, $"{actual}");
        /// <summary>
        /// A short press takes an item. A longer hold, such as the 0.5 s used below, throws the
        /// held cube. One frame runs after the release.
        /// </summary>
        static void Accion(float hold = 0.02f) { Host.Press("Accion"); Host.Run(hold); Host.Release("Accion"); Host.Frame(); }
        /// <summary>
        /// Walk(0) stops the player.
        /// </summary>
        static void Walk(float y = 1) => Host.SetValue("Movement", new Vector2(0, y));

        [Fact]
        public void CubeIsTakenCarriedAndThrown()
        {
            ThirdPersonChar player = null; Cubo cubo = null;
            Host.Build(() => { player = Astral("radar", "take"); cubo = Prefabs.Cube(0, 3); });
            // The cube's prompt is still hidden at 0.2 s and shown by 0.4 s, placed
            // heightAboveObject above the cube.
            Host.Run(0.2f);
            Assert.False(cubo.UI.gameObject.activeSelf);
            Host.Run(0.2f);
            Assert.True(cubo.UI.gameObject.activeSelf);
            Near(cubo.transform.position + Vector3.up * cubo.heightAboveObject, cubo.UI.position);

            // Taking the cube plays "take", parents it to the player, turns its gravity off, and
            // holds it 6 ahead and 7 up, at (0,7,6).
            Accion();
            var rb = cubo.GetComponent<Rigidbody>();
            Assert.True(Playing("take") && player.tieneCubo && !rb.useGravity);
            Assert.Same(player.transform, cubo.transform.parent);
            Near(new Vector3(0, 7, 6), cubo.transform.position);
            // Turning the free-look rig to yaw 90 moves the held cube to (6,7,0), so the hold
            // point follows the camera's heading.
            Object.FindObjectOfType<Cinemachine.CinemachineFreeLook>().transform.rotation = Quaternion.Euler(20, 90, 0);
            Host.Run(0.1f);
            Near(new Vector3(6, 7, 0), cubo.transform.position);

            Accion(0.5f);
            // The throw unparents the cube, turns its gravity back on, and gives it the camera's
            // forward direction times 15.
            Near(Camera.main.transform.forward * 15, rb.velocity, 0.3f);
            Assert.Null(cubo.transform.parent);
            Assert.True(rb.useGravity && !player.tieneCubo);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void BlockedCubeStaysDroppedOnLeavingAstralReturnsUnlessOnSwitch()
        {
            ThirdPersonChar player = null; Cubo cubo = null, suelto = null, enInterruptor = null;
            Host.Build(() =>
            {
                player = Astral(); cubo = Prefabs.Cube(0, 3);
                var pared = Scene.Obj("Pared", position: new Vector3(0, 7, 6));
                // The wall takes layer 9 and sits on the hold point, so the carried cube overlaps
                // it. Prefabs.Cube gives each cube a groundLayer of 1 << 9.
                pared.layer = 9;
                Scene.Add<BoxCollider>(pared, ("size", Vector3.one * 3));
                Esfera(new Vector3(20, 0, 0), false);
                suelto = Prefabs.Cube(20, 0); enInterruptor = Prefabs.Cube(21, 0);
            });
            // This cube is called before the level runs and is expected to stay where it is moved.
            enInterruptor.AnularDevolverPosicion();
            Host.Run(0.4f);
            Accion();
            // The second, longer press comes while the cube is inside the wall, and the player
            // still holds it.
            Accion(0.3f);
            Assert.True(cubo.colisionando && Anim(cubo).GetBool("bloq") && player.tieneCubo);

            player.SalirAstralSinExplotar();
            // Leaving astral mode drops the cube. After 2 s it rests on the ground under the spot
            // where it was blocked, at (0,0.5,6), with its sphere collider back on.
            Host.Run(0.4f);
            Assert.False(player.enAstral || player.tieneCubo);
            Host.Run(2f);
            Near(new Vector3(0, 0.5f, 6), cubo.transform.position);
            Assert.True(cubo.GetComponent<SphereCollider>().enabled);

            // Both cubes beside the red sphere at x 20 are pushed 10 along z. Within 0.1 s the
            // plain one is back at its start, and the other stays where it was moved.
            suelto.transform.position += Vector3.forward * 10;
            enInterruptor.transform.position += Vector3.forward * 10;
            Host.Run(0.1f);
            Near(new Vector3(20, 0.5f, 0), suelto.transform.position);
            Near(new Vector3(21, 0.5f, 10), enInterruptor.transform.position);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void CubeLeavingTheRadarIsNotTakenAHeldOneStaysHeld()
        {
            ThirdPersonChar player = null; Cubo fuera = null, cubo = null;
            Host.Build(() => { player = Astral(); fuera = Prefabs.Cube(0, 3); cubo = Prefabs.Cube(3, 0); });
            Host.Run(0.4f);
            // The first cube is moved to z 40, beyond the radar's radius of 30, so the next press
            // takes the cube at (3,0) instead.
            fuera.transform.position = new Vector3(0, 0.5f, 40);
            Host.Run(0.1f);
            Accion();
            Assert.Same(player.transform, cubo.transform.parent);
            Assert.Null(fuera.transform.parent);
            Object.FindObjectOfType<EsferaRadar>().ScanDistance = 10; // the closing radar leaves the held cube outside
            Host.Run(0.1f);
            // The cube left outside by the closing radar is still held until this throw releases
            // it.
            Accion(0.5f);
            Assert.True(cubo.transform.parent == null && cubo.GetComponent<Rigidbody>().useGravity && !player.tieneCubo);
            Assert.Empty(Host.Errors);
        }

        static Puzzle Puzzle(string carta, float x)
        {
            // Each puzzle has its own prism at its position and an astrum child that starts
            // inactive.
            var g = Scene.Obj("Puzzle", position: new Vector3(x, 0, 30));
            var astrum = Scene.Obj("Astrum", g.transform);
            astrum.SetActive(false);
            return Scene.Add<Puzzle>(g, ("elementos", Scene.Obj("Elementos", g.transform)), ("cartaID", carta),
                ("prisma", Scene.Prism(g.transform.position)), ("astrum", astrum));
        }

        [Fact]
        public void PuzzleSolvedBySaveOrSignalSpotTracksBackpack()
        {
            // Saving its card as solved makes the puzzle built with "Carta1" solve itself on load.
            PlayerPrefs.SetInt("Carta1", 1);
            ThirdPersonChar player = null; Puzzle resuelto = null, abierto = null; ActivarPuzzle spot = null;
            Host.Build(() =>
            {
                player = Astral(); resuelto = Puzzle("Carta1", 30); abierto = Puzzle("Carta2", -30);
                spot = Scene.Add<ActivarPuzzle>(Trigger("Spot", new Vector3(0, 0, 5)), ("activar", true));
            });
            Host.Frame();
            // elementos compares as null because Unity treats a destroyed object as equal to null.
            // The solved puzzle also shows its astrum, marks its prism solved and turns the
            // prism's trigger off.
            Assert.True(resuelto.elementos == null && resuelto.astrum.activeSelf && resuelto.prisma.puzzleResuelto);
            Assert.False(resuelto.prisma.GetComponent<SphereCollider>().enabled || abierto.prisma.puzzleResuelto);

            // The signal marks the prism solved at once, but the astrum only appears between 0.9 s
            // and 1.1 s later, and the elements are removed by then.
            abierto.DesactivarPuzzleSignal();
            Assert.True(abierto.prisma.puzzleResuelto);
            Host.Run(0.9f);
            Assert.False(abierto.astrum.activeSelf);
            Host.Run(0.2f);
            Assert.True(abierto.astrum.activeSelf && abierto.elementos == null);

            // Walking forward reaches the spot at z 5. The player records it as its current spot,
            // stores its position, and sets the spot's flag.
            Walk();
            Host.Run(0.3f);
            Assert.Same(spot, player.actualMoswigSpot);
            Assert.True(player.activoSpot && player.activarMoswigSpot && spot.dejoAMoswigEnEsteSpot);
            Assert.Equal(spot.transform.position, player.activoSpotTransform);
            // Half a second later activarMoswigSpot is cleared, and the spot's animator shows it
            // active.
            Host.Run(0.5f);
            Assert.False(player.activarMoswigSpot);
            Assert.True(Anim(spot).GetBool("moswigSpotActive"));
            Assert.Empty(Host.Errors);
        }

        static Activar_Mecanismo Mechanism(Vector3 pos, bool plataforma)
        {
            var g = Trigger("Mecanismo", pos);
            // plataforma is the option the test checks for the extra enAstral animator bool.
            return Scene.Add<Activar_Mecanismo>(g, ("anim", Anim(g.transform)), ("plataforma", plataforma));
        }

        [Fact]
        public void MechanismsScannedInAstralClearWithoutRedRadar()
        {
            ThirdPersonChar player = null; Activar_Mecanismo plat = null, mec = null; Radar azul = null;
            Host.Build(() =>
            {
                player = Astral();
                // The platform mechanism sits 4 ahead of the player. The other mechanism and the
                // blue sphere start far away, at (50,0,50) and (90,0,90).
                plat = Mechanism(new Vector3(0, 0, 4), true); mec = Mechanism(new Vector3(50, 0, 50), false);
                azul = Esfera(new Vector3(90, 0, 90), true);
            });
            Host.Run(0.1f);
            Assert.False(mec.activo || plat.activo);
            // Moving the blue sphere onto the far mechanism and walking toward the near one makes
            // both active and scanned within 0.3 s. Only the platform also gets enAstral.
            azul.transform.position = mec.transform.position;
            Walk();
            Host.Run(0.3f);
            Assert.True(mec.activo && Anim(mec).GetBool("escaneado"));
            Assert.True(plat.activo && Anim(plat).GetBool("escaneado") && Anim(plat).GetBool("enAstral"));

            // Leaving astral mode clears activo and the animator bools on both mechanisms within
            // one frame.
            player.SalirAstralSinExplotar();
            Host.Frame();
            Assert.False(mec.activo || Anim(mec).GetBool("escaneado") || Anim(mec).GetBool("enAstral"));
            Assert.False(plat.activo || Anim(plat).GetBool("escaneado"));
            Assert.Empty(Host.Errors);
        }

        static Interactuable Interactuable(bool alEntrar, Transform torii, GameObject off, GameObject on)
        {
            var g = Trigger("Interactuable", Vector3.zero);
            // alEntrar sets both the enter trigger and DebeDestruirse, so here the interactuable
            // that opens on entry is the one destroyed after its one second.
            return Scene.Add<Interactuable>(g, ("interactuarCuandoEntra", alEntrar), ("animacion", Anim(g.transform)), ("nombreAnimacion", "abrir"),
                ("efectoDeSonido", Scene.Add<AudioSource>(g)), ("desactivarObjetos", new[] { off }), ("activarObjetos", new[] { on }),
                ("DebeDestruirse", alEntrar), ("tiempoParaDestruirse", 1), ("ultimoTorii", torii));
        }

        [Fact]
        public void InteractuableSwapsObjectsThenSetsToriiOrIsDestroyed()
        {
            ThirdPersonChar player = null; Interactuable boton = null, puerta = null; GameObject off = null, on = null; Transform torii = null, torii2 = null;
            Host.Build(() =>
            {
                player = Scene.Level();
                torii = Scene.Obj("Torii2").transform; torii2 = Scene.Obj("Torii3").transform;
                off = Scene.Obj("Reja"); on = Scene.Obj("Puente"); on.SetActive(false);
                // Both interactuables are built at the origin where the player stands. The door
                // opens on entry, and the button waits for Accion.
                boton = Interactuable(false, torii, off, on);
                puerta = Interactuable(true, torii2, Scene.Obj("Pared"), Scene.Obj("Camino"));
            });
            Host.Run(0.1f);
            Assert.True(Anim(puerta).GetBool("abrir"));
            Assert.False(Anim(boton).GetBool("abrir"));

            // Pressing Accion opens the button and plays its sound. It hides the grate at once,
            // and the bridge only appears within the next 0.3 s.
            Host.Press("Accion");
            Host.Frame();
            Assert.True(Anim(boton).GetBool("abrir") && boton.GetComponent<AudioSource>().isPlaying);
            Assert.False(off.activeSelf || on.activeSelf);
            Host.Run(0.3f);
            Assert.True(on.activeSelf);
            Host.Run(1.2f);
            // After 1.5 s in all, the door has been destroyed and the last torii is the door's.
            // Two seconds later it is the button's torii.
            Assert.True(puerta == null);
            Assert.Same(torii2, player.ultimoTorii);
            Host.Run(2f);
            Assert.Same(torii, player.ultimoTorii);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void PlayerRidesPlatformAndStartsWaterRising()
        {
            ThirdPersonChar player = null; Plataforma plataforma = null; GameObject agua = null;
            Host.Build(() =>
            {
                player = Scene.Level();
                var p = Scene.Obj("Plataforma", position: new Vector3(0, 0, 4));
                // The platform is scaled 4 by 2 by 4, and its trigger's center is raised by half,
                // so the trigger sits on top of the platform.
                p.transform.localScale = new Vector3(4, 2, 4);
                plataforma = Scene.Add<Plataforma>(p, ("boxCollider", Scene.Add<BoxCollider>(p, ("isTrigger", true), ("center", Vector3.up / 2))));
                agua = Scene.Obj("Agua", position: new Vector3(10, -5, 20));
                Scene.Add<Nivel_Agua>(Trigger("NivelAgua", new Vector3(10, 0, 10), 4), ("cuboDeAgua", agua),
                    ("target", Scene.Obj("Tope", position: new Vector3(10, 0, 20)).transform), ("velocidad", 2f));
            });
            Walk();
            Host.Run(0.3f);
            Walk(0);
            Host.Run(0.3f);
            // While ridden, the player is parented to the platform and the trigger grows from size
            // 1 to 1.2.
            Assert.Same(plataforma.transform, player.transform.parent);
            Assert.Equal(Vector3.one * 1.2f, plataforma.GetComponent<BoxCollider>().size);
            Vector3 antes = player.transform.position;
            // Moving the platform 0.4 along x for 25 frames gives 10 units, and the parented
            // player is carried the same 10.
            for (int i = 0; i < 25; i++) { plataforma.transform.position += Vector3.right * 0.4f; Host.Frame(); }
            Near(antes + Vector3.right * 10, player.transform.position, 0.1f);
            // The water has not moved while the player rides the platform.
            Assert.Equal(-5, agua.transform.position.y);

            Walk();
            // Walking on leaves the platform, which drops the parent and sets the trigger back to
            // size 1. The player then enters the NivelAgua trigger, and the water starts rising.
            Host.Run(1f);
            Assert.Null(player.transform.parent);
            Assert.Equal(Vector3.one, plataforma.GetComponent<BoxCollider>().size);
            float y = agua.transform.position.y;
            Assert.True(y > -5);
            Host.Run(1f);
            // With velocidad 2, one more second raises the water by 2, checked to two decimal
            // places.
            Assert.Equal(y + 2, agua.transform.position.y, 2);
            Assert.Empty(Host.Errors);
        }

        /// <summary>
        /// True only when the Steam call succeeds and reports the LOGRO_ANILLOS achievement as
        /// unlocked.
        /// </summary>
        static bool Logro() => SteamUserStats.GetAchievement("LOGRO_ANILLOS", out bool l) && l;
        static Color Brillo(FragmentoMemoria f)
        {
            // Reads the emissive color from the fragment's first child MeshRenderer's property
            // block.
            var b = new MaterialPropertyBlock(); f.GetComponentInChildren<MeshRenderer>().GetPropertyBlock(b); return b.GetColor("_EmissiveColor");
        }

        [Fact]
        public void FragmentIsCountedSavedGoneNextLoadTheSeventiethUnlocksTheAchievement()
        {
            // PlayerPrefs live in a temporary file, so quitting and resetting from it reloads what
            // the level saved.
            string file = System.IO.Path.GetTempFileName();
            Host.Reset(file);
            // The total starts at 68. The first fragment raises it to 69, and the next one
            // collected reaches 70, when the achievement is expected.
            PlayerPrefs.SetInt("CantidadFragmentosTotal", 68);
            ThirdPersonChar player = null; FragmentoMemoria f1 = null, f2 = null, f3 = null; Radar radar = null;
            void Load() => Host.Build(() =>
            {
                // The red sphere starts at (40,0,0), away from every fragment. f1 and f3 have no
                // id and f2 has "F2".
                player = Scene.Level("anillo"); Scene.Add<SteamIntegration>(Scene.Obj("Steam")); radar = Esfera(new Vector3(40, 0, 0), false);
                f1 = Scene.Fragment(new Vector3(0, 1, 3), null); f2 = Scene.Fragment(new Vector3(0, 1, 12), "F2"); f3 = Scene.Fragment(new Vector3(20, 1, 3), null);
            });
            Load();
            Host.Frame();
            // The screen UI is hidden first, so it can be seen to turn on when a fragment is
            // collected.
            player.UIPantalla.SetActive(false);
            Walk();
            Host.Run(0.3f);
            Walk(0);
            Assert.Equal(69, PlayerPrefs.GetInt("CantidadFragmentosTotal"));
            Assert.Equal(1, PlayerPrefs.GetInt("CantidadFragmentosNivel1"));
            Assert.Equal("1", Object.FindObjectOfType<CollectableManager>().textoFragmentosPantalla.text);
            // The fragment is counted at once but stays in the scene until about 0.7 s later.
            Assert.True(player.UIPantalla.activeSelf && Playing("anillo") && f1 != null && !Logro());
            Host.Run(0.7f);
            Assert.True(f1 == null);

            // Quit and reset from the same file restore the saved counts before the level is
            // rebuilt.
            Application.Quit();
            Host.Reset(file);
            Load();
            Host.Frame();
            System.IO.File.Delete(file);
            Assert.True(f1 == null && f3 != null); // fragments without an id keep their own
            // Covering f2 with the red sphere sets its emission to white times 10. Moving the
            // sphere away sets it back to zero.
            radar.transform.position = f2.transform.position;
            Host.Run(0.1f);
            Assert.Equal(Color.white * 10, Brillo(f2));
            radar.transform.position = new Vector3(40, 0, 0);
            Host.Run(0.1f);
            Assert.Equal(Color.white * 0, Brillo(f2));
            // Walking one second reaches f2 at z 12, which makes it the seventieth fragment.
            Walk();
            Host.Run(1f);
            Assert.True(PlayerPrefs.GetInt("CantidadFragmentosTotal") == 70 && Logro());
            Assert.Empty(Host.Errors);
        }
    }
}
