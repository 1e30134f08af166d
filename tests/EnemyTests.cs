/*
 * Builds small game scenes through the Host, Scene and Prefabs helpers, advances simulated time,
 * then checks enemy behaviour through positions, PlayerPrefs counters, Steam achievements, playing
 * sounds and timeline state. Each test creates its objects inside a Host.Build lambda and then
 * steps time with Host.Run or Host.Frame. The static helpers read audio, achievement and timeline
 * state so the assertions stay short. Every test ends by asserting that Host.Errors is empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using Xunit;

namespace Game.Tests
{
    public class EnemyTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so Host.Reset runs before every test and no
        /// scene state carries over from one test to the next.
        /// </summary>
        public EnemyTests() { Host.Reset(); }

        /// <summary>
        /// Sound names passed to the level builders; Sonando looks up entries in AudioManager by
        /// these same names.
        /// </summary>
        static readonly string[] Sounds = { "muerteBicho", "alert", "humCapturado", "explosionHum", "radar", "prism", "focus" };
        static Hum[] Hums() => Object.FindObjectsOfType<Hum>();
        /// <summary>
        /// Finds the first AudioManager sound with a matching name and reports whether its
        /// AudioSource is playing.
        /// </summary>
        static bool Sonando(string name) => System.Array.Find(AudioManager.instance.sounds, s => s.name == name).source.isPlaying;
        /// <summary>
        /// Returns the out flag from GetAchievement and ignores the call's own return value.
        /// </summary>
        static bool Logro(string name) { Steamworks.SteamUserStats.GetAchievement(name, out bool a); return a; }
        /// <summary>
        /// True only while the timeline is in the Playing state, so a timeline that has been
        /// stopped or has finished reads false.
        /// </summary>
        static bool Playing(activar_Timeline t) => t.timeline.state == PlayState.Playing;
        /// <summary>A spawner of a prism far off, whose sphere Hums placed in the scene patrol.</summary>
        static void Ir(ThirdPersonChar player, Vector3 donde, float segundos) { player.transform.position = donde; Host.Run(segundos); }
        /// <summary>
        /// Each call builds a new prism at (0, 0, -40) with a spawner on it. The Esfera test shows
        /// that a Hum given this spawner picks walk points within 8 units of that spot.
        /// </summary>
        static Spawner Lejano() => Prefabs.HumSpawner(Scene.Prism(new Vector3(0, 0, -40)));

        [Fact]
        public void PrismSpawnsHumsOfEachModeInTheirAreasOnce()
        {
            // A fixed seed makes the random spawn positions and shiny picks repeat from run to
            // run.
            Random.InitState(2);
            PlayerPrefs.SetInt("AlasGlobal", 1);
            ThirdPersonChar player = null;
            Spawner random = null;
            GameObject memoria = null, orbe = null;
            Host.Build(() =>
            {
                player = Scene.Level(Sounds);
                Scene.RedRadar(player, 30);
                // Spawner centers are offsets from this prism at z 20, so a center of (0, 0, 15)
                // gives an area around z 35.
                var prism = Scene.Prism(new Vector3(0, 0, 20), ("humEspecial", true));
                memoria = Prefabs.TimelineMemoria("MemoriaHum").gameObject;
                var quieto = ("vulnerable", (object)true);
                GameObject Prefab(string n) => Prefabs.Hum(Prefabs.Prefab(n), quieto).gameObject;
                // Asks for 3 enemies with up to 2 shiny. With the prism at z 20 and this center,
                // the area centre is z 35, and the assertion below allows z 30 to 40.
                random = Prefabs.HumSpawner(prism, ("random", true), ("cantidadEnemigos", 3), ("maxShiny", 2), ("center", new Vector3(0, 0, 15)),
                    ("Enemigo", Prefab("Hum")), ("EnemigoShiny", Prefab("HumShiny")), ("unHumConMemoria", true), ("humConMemoria", Prefab("HumMemoria")), ("memoria", memoria));
                // With no center given, the Uva lands in a ring 3 to 5 units from the prism in the
                // xz plane, because exclusionRange 3 removes the middle.
                Prefabs.HumSpawner(prism, ("item", true), ("exclusionRange", 3f), ("Enemigo", Prefabs.Prefab("Uva")));
                var grupo = Prefabs.Prefab("GrupoHum");
                Prefabs.Hum(Scene.Obj("Hum", grupo.transform), ("pointA", Scene.Obj("A", grupo.transform).transform), ("pointB", Scene.Obj("B", grupo.transform).transform), quieto);
                // Center z -15 plus prism z 20 puts the group parents around z 5, and the
                // assertion allows 0 to 10.
                Prefabs.HumSpawner(prism, ("cantidadEnemigos", 2), ("center", new Vector3(0, 0, -15)), ("Enemigo", grupo));
                // Center (15, 0, 0) gives an area around x 15, so the orb created at (50, 0, 50)
                // is expected to end up between x 10 and 20.
                Prefabs.HumSpawner(prism, ("energia", true), ("cantidadEnemigos", 1), ("center", new Vector3(15, 0, 0)));
                orbe = Prefabs.OrbeEnergia(new Vector3(50, 0, 50));
            });
            Host.Run(0.1f);
            // Standing on the prism for one second puts the player in astral, and the spawners
            // fire during that second.
            Ir(player, new Vector3(0, 0, 20), 1f);

            Assert.True(player.enAstral);
            var deRandom = Hums().Where(h => h.spawner == random).ToArray();
            Assert.Equal(new[] { "Hum", "HumMemoria", "HumShiny" }, deRandom.Select(h => h.name.Replace("(Clone)", "")).Distinct().OrderBy(n => n));
            // Four Hums come from a request of three: unHumConMemoria adds the single HumMemoria
            // asserted next.
            Assert.Equal(4, deRandom.Length);
            Assert.Single(deRandom, h => h.name == "HumMemoria(Clone)");
            // Each non-shiny Hum from this spawner, the memory one included, carries the memoria
            // object, and shiny ones do not.
            Assert.All(deRandom, h => Assert.Equal(h.name != "HumShiny(Clone)", h.memoria == memoria));
            Assert.All(deRandom, h => Assert.InRange(h.transform.position.z, 29.9f, 40.1f));
            var grupos = Hums().Where(h => h.transform.parent != null).ToArray();
            Assert.Equal(2, grupos.Length);
            Assert.All(grupos, h => Assert.InRange(h.transform.parent.position.z, 0f, 10f));
            var uva = GameObject.Find("Uva(Clone)").transform.position;
            Assert.InRange(Vector2.Distance(new Vector2(uva.x, uva.z), new Vector2(0, 20)), 3f, 5f);
            Assert.InRange(orbe.transform.position.x, 10f, 20f);

            // Stepping off the prism and back on again keeps the count at four, so the spawners
            // fire only once.
            Ir(player, new Vector3(-10, 0, 20), 0.2f);
            Ir(player, new Vector3(0, 0, 20), 0.5f);
            Assert.Equal(4, Hums().Count(h => h.spawner == random));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ItemsSpawnOutsideTheExcludedMiddleOfAnAreaOffTheSpawner()
        {
            Random.InitState(1);
            ThirdPersonChar player = null;
            Host.Build(() =>
            {
                player = Scene.Level(Sounds);
                Scene.RedRadar(player, 30);
                var prism = Scene.Prism(new Vector3(0, 0, 20), ("humEspecial", true));
                // Four item spawners share one area, centre z 20 - 15 = 5, and each Uva must land
                // 3 to 5 units from (0, 5).
                for (int i = 0; i < 4; i++)
                    Prefabs.HumSpawner(prism, ("item", true), ("exclusionRange", 3f), ("center", new Vector3(0, 0, -15)), ("Enemigo", Prefabs.Prefab("Uva")));
            });
            Host.Run(0.1f);
            Ir(player, new Vector3(0, 0, 20), 1f);
            var uvas = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Uva(Clone)").ToArray();
            Assert.Equal(4, uvas.Length);
            Assert.All(uvas, t => Assert.InRange(Vector2.Distance(new Vector2(t.position.x, t.position.z), new Vector2(0, 5)), 3f, 5f));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void HumsPatrolPauseGoToCubesChaseOrFleeAndDieWhenAstralEnds()
        {
            Random.InitState(1);
            ThirdPersonChar player = null;
            Hum puntos = null, esfera = null, cubo = null, lejos = null, huye = null, ataca = null;
            Host.Build(() =>
            {
                player = Prefabs.AstralLevel(Sounds);
                var spawner = Lejano();
                // Puntos walks between A at x 25 and B at x 35, pausing every 0.5 s for 0.3 s.
                puntos = Prefabs.Hum("Puntos", new Vector3(30, 0, 0), ("pointA", Scene.Obj("A", position: new Vector3(25, 0, 0)).transform),
                    ("pointB", Scene.Obj("B", position: new Vector3(35, 0, 0)).transform), ("tiempoEntrePausasIdle", 0.5f), ("idleDuration", 0.3f));
                esfera = Prefabs.Hum("Esfera", new Vector3(0, 0, -40), ("spawner", spawner));
                cubo = Prefabs.Hum("Cubo", new Vector3(-30, 0, 0), ("spawner", spawner));
                // The crate tagged Cubo sits at x -34.5, and the Cubo Hum is expected to stop at x
                // -32 to -31 with its idle flag set.
                var caja = Scene.Obj("Caja", tag: "Cubo", position: new Vector3(-34.5f, 0.5f, 0));
                Scene.Add<BoxCollider>(caja);
                Scene.Add<Rigidbody>(caja, ("mass", 0.5f));
                Scene.Add<Animator>(caja);
                // Placed at x 160, this Hum is expected to be destroyed by the time the 50 frames
                // have run.
                lejos = Prefabs.Hum("Lejos", new Vector3(160, 0, 0), ("spawner", spawner));
                huye = Prefabs.Hum("Huye", new Vector3(0, 0, 5), ("spawner", spawner), ("vulnerable", true), ("velocidadVulnerable", 6f));
                ataca = Prefabs.Hum("Ataca", new Vector3(0, 0, 18), ("spawner", spawner));
                ataca.transform.rotation = Quaternion.LookRotation(Vector3.back);
            });
            bool pauso = false;
            // The agent is checked on every one of the 50 frames, so a pause that starts and ends
            // between the final checks still counts.
            for (int i = 0; i < 50; i++) { Host.Frame(); pauso |= puntos.GetComponent<NavMeshAgent>().isStopped; }

            Assert.True(player.enAstral && lejos == null && pauso);
            // From x 30 the patrol is expected to head toward B, ending between 30.5 and 35.
            Assert.InRange(puntos.transform.position.x, 30.5f, 35f);
            Assert.True(esfera.transform.position != new Vector3(0, 0, -40));
            Assert.InRange(Vector3.Distance(esfera.walkPoint, new Vector3(0, 0, -40)), 0f, 8f);
            Assert.InRange(cubo.transform.position.x, -32f, -31f);
            Assert.True(cubo.GetComponent<Animator>().GetBool("idle"));
            // Huye, which is vulnerable and faster, moves from z 5 to beyond 8. Ataca starts at z
            // 18 facing -z and ends below 12.
            Assert.True(huye.transform.position.z > 8 && ataca.transform.position.z < 12);

            // One more second ends astral. The six death particles match the six Hums built above.
            Host.Run(1f);
            Assert.False(player.enAstral);
            Assert.Empty(Hums());
            Assert.Equal(6, Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name == "MuerteHum(Clone)"));
            Assert.True(Sonando("muerteBicho"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void HumSeesThePlayerOnlyWithNothingBetweenAndGoesBackToPatrolWhenItLosesHim()
        {
            ThirdPersonChar player = null;
            Hum tapado = null, abierto = null;
            Host.Build(() =>
            {
                player = Prefabs.AstralLevel(Sounds);
                var spawner = Lejano();
                // A pause interval of 100 s keeps both Hums from idling during the run.
                tapado = Prefabs.Hum("Tapado", new Vector3(0, 0, -18), ("spawner", spawner), ("tiempoEntrePausasIdle", 100f));
                // The wall at z -12 stands between Tapado at z -18 and the origin. Tapado is
                // expected to move to z below -18, while Abierto, facing -x, closes to x below 12.
                Scene.Add<BoxCollider>(Scene.Obj("Muro", position: new Vector3(0, 1, -12)), ("size", new Vector3(4, 2, 1)));
                abierto = Prefabs.Hum("Abierto", new Vector3(18, 0, 0), ("spawner", spawner), ("tiempoEntrePausasIdle", 100f));
                abierto.transform.rotation = Quaternion.LookRotation(new Vector3(-1, 0, 0));
            });
            Host.Run(1f);
            Assert.True(tapado.transform.position.z < -18 && abierto.transform.position.x < 12);
            // After the player moves to z 40 for 5 s, Abierto is expected to be more than 30 units
            // away, having given up the chase.
            Ir(player, new Vector3(0, 0, 40), 5f);
            Assert.True(player.enAstral && Vector3.Distance(abierto.transform.position, player.transform.position) > 30);
            Assert.Empty(Host.Errors);
        }

        [Theory]
        [InlineData("")]
        [InlineData("humShiny")]
        [InlineData("memoria")]
        [InlineData("humTP")]
        public void VulnerableHumReachedIsCapturedWithWhatItCarries(string kind)
        {
            // Starting the counter at 10 lets the test tell a capture (11) from no capture (10).
            PlayerPrefs.SetInt("HumsCapturados", 10);
            // The active scene after the capture is expected to be Nivel1, except for humTP, which
            // goes to the Hum's nombreLevel, Nivel2.
            Host.AddScene("Nivel1"); Host.AddScene("Nivel2");
            ThirdPersonChar player = null;
            Hum hum = null;
            Spawner spawner = null;
            activar_Timeline timelineHum = null, memoria = null;
            Host.Build(() =>
            {
                player = Prefabs.AstralLevel(Sounds);
                Scene.Add<SteamIntegration>(Scene.Obj("Steam"));
                timelineHum = Prefabs.TimelineMemoria("Hum");
                Scene.Set(Object.FindObjectOfType<LevelManager>(), ("timelineHum", timelineHum));
                memoria = Prefabs.TimelineMemoria("MemoriaHum");
                spawner = Lejano();
                hum = Prefabs.Hum("Hum", new Vector3(0, 0, 5), ("spawner", spawner), ("vulnerable", true), ("nombreLevel", "Nivel2"));
                // For memoria, the Hum's memoria field is set directly. Any other non-empty kind
                // sets a boolean field with that name.
                if (kind == "memoria") hum.memoria = memoria.gameObject;
                else if (kind != "") Scene.Set(hum, (kind, true));
            });
            // Holding forward movement carries the player along +z into the Hum at z 5.
            Host.SetValue("Movement", new Vector2(0, 1));
            Host.Run(1f);

            Assert.True(hum == null);
            // Only humTP leaves the counter at 10 and skips the Hum timeline and the HUM
            // achievement.
            Assert.Equal(kind == "humTP" ? 10 : 11, PlayerPrefs.GetInt("HumsCapturados"));
            Assert.Equal(kind != "humTP", Playing(timelineHum) && Logro("HUM"));
            Assert.Equal(kind == "humShiny", Logro("HUM_SHINY"));
            // A shiny capture gives the player the prism, disables the spawner's prism and plays
            // humCapturado.
            Assert.Equal(kind == "humShiny", player.prisma && spawner.prisma.inhabilitado && Sonando("humCapturado"));
            // A memoria capture plays the memory timeline, sets MemoriaHum to 1 and destroys the
            // spawner.
            Assert.Equal(kind == "memoria", Playing(memoria) && PlayerPrefs.GetInt("MemoriaHum") == 1 && spawner == null);
            // Only the plain capture leaves the player in astral.
            Assert.Equal(kind == "", player.enAstral);
            Host.Run(3f);
            Assert.Equal(kind == "humTP" ? "Nivel2" : "Nivel1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void HiddenPlayerFocusesAHumAndDashesAtIt()
        {
            ThirdPersonChar player = null;
            Hum hum = null;
            Host.Build(() =>
            {
                player = Prefabs.AstralLevel(Sounds);
                // The 4 x 4 x 4 trigger tagged Trinchera sits at the origin, and standing in it
                // sets escondido.
                Scene.Add<BoxCollider>(Scene.Obj("Trinchera", tag: "Trinchera"), ("isTrigger", true), ("size", new Vector3(4, 4, 4)));
                hum = Prefabs.Hum("Hum", new Vector3(0, 0, 12), ("spawner", Lejano()), ("vulnerable", true), ("humFijo", true));
            });
            Host.Run(1f);
            var atacar = player.GetComponent<Atacar>();
            var marcador = player.seguirEnemigos.transform;
            var focus = hum.transform.Find("Focus");
            Assert.True(player.escondido && player.seguirEnemigos.activeSelf);
            Assert.Same(focus, marcador.GetComponent<SeguirEnemigos>().enemyToFollow);
            Assert.Same(focus.gameObject, atacar.target);
            var cam = Camera.main;
            // The marker must project to within one pixel of the Hum's Focus child on screen.
            Assert.True(Vector2.Distance(cam.WorldToScreenPoint(marcador.position), cam.WorldToScreenPoint(focus.position)) < 1);

            // Pressing and releasing Accion with a frame after each starts the dash, which takes
            // the player out of hiding and past z 0.5.
            Host.Press("Accion");
            Host.Frame();
            Host.Release("Accion");
            Host.Frame();
            Assert.True(atacar.isMoving && !player.puedeCaminar && !player.escondido && player.transform.position.z > 0.5f);
            // Within half a second the dash reaches the Hum at z 12 and captures it, giving a
            // counter of 1.
            Host.Run(0.5f);
            Assert.True(hum == null);
            Assert.False(atacar.isMoving || atacar.targetFocused);
            Assert.True(player.puedeCaminar && player.anim.gameObject.activeSelf && !player.seguirEnemigos.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("HumsCapturados"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void BombThrowsPlayerOutUnlessDefusedAndSpikesCircleAndExpand()
        {
            ThirdPersonChar player = null;
            HumBomba bomba = null;
            HumPinches pinches = null;
            Host.Build(() =>
            {
                player = Prefabs.AstralLevel(Sounds);
                var hum = Prefabs.Hum("HumBomba", new Vector3(0, 0, 40), ("spawner", Lejano()), ("humFijo", true));
                bomba = Scene.Add<HumBomba>(hum.gameObject, ("beep", Scene.Add<AudioSource>(Scene.Obj("Beep", hum.transform))),
                    ("timer", Scene.Add<AudioSource>(Scene.Obj("Timer", hum.transform))));
                pinches = Scene.Add<HumPinches>(Scene.Obj("Boss", position: new Vector3(-40, 0, 0)), ("prefabPinches", Prefabs.Prefab("Pinche")));
            });
            Host.Run(0.2f);
            var beep = Scene.Get<AudioSource>(bomba, "beep");
            // The beep pitch is expected between 1.05 and 1.25 after 0.5 s and to rise again 0.6 s
            // later.
            bomba.ActivarBomba();
            Host.Run(0.5f);
            float pitch = beep.pitch;
            Assert.True(beep.isPlaying && Scene.Get<AudioSource>(bomba, "timer").isPlaying);
            Assert.InRange(pitch, 1.05f, 1.25f);
            Host.Run(0.6f);
            Assert.True(beep.pitch > pitch);
            // Once defused, 5 s pass with no explosion and the player stays in astral.
            bomba.DesactivarBomba();
            Host.Run(5f);
            Assert.True(player.enAstral && !Sonando("explosionHum"));

            // When re-armed, the explosion sound plays by 5.1 s while the player is still in
            // astral, and the player is thrown out 0.3 s later.
            bomba.ActivarBomba();
            Host.Run(5.1f);
            Assert.True(Sonando("explosionHum") && player.enAstral);
            Host.Run(0.3f);
            Assert.False(player.enAstral);

            // The spikes expand every other 2 s (10 to 12 s here) and come back to the boss in between.
            var pivot = pinches.transform.Find("Pivot");
            // Total time is 0.2 + 0.5 + 0.6 + 5 + 5.1 + 0.3 = 11.7 s, inside the expanded window,
            // so all four spikes sit at radius 3.
            Assert.Equal(4, pivot.childCount);
            Assert.All(pivot.Cast<Transform>(), p => Assert.Equal(3f, p.localPosition.magnitude, 2));
            // This brings the total to 13.65 s, past the 12 s mark, so the spikes are back at
            // radius 2.
            Host.Run(1.95f);
            Assert.All(pivot.Cast<Transform>(), p => Assert.Equal(2f, p.localPosition.magnitude, 2));
            // The pivot's yaw follows Time.time at 50 degrees per second, to within one degree.
            Assert.InRange(Mathf.DeltaAngle(pivot.eulerAngles.y, Time.time * 50f), -1f, 1f);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void GiftBombClosesRadarInAstralAndExplodesOutside()
        {
            ThirdPersonChar player = null;
            RegaloBomba regalo = null;
            Host.Build(() =>
            {
                player = Prefabs.AstralLevel(Sounds);
                regalo = Prefabs.Regalo(new Vector3(0, 0, 10));
            });
            var mesh = regalo.GetComponent<MeshRenderer>();
            var radar = player.GetComponentInChildren<EsferaRadar>();
            Host.Run(0.5f);
            Assert.True(mesh.enabled);

            // After 1.9 s on the gift, it is on but the radar is not closing yet.
            Ir(player, new Vector3(0, 0, 10), 1.9f);
            Assert.True(mesh.enabled && regalo.GetComponent<Animator>().GetBool("On") && radar.velocidadCierre == 0);
            // By 2.1 s the mesh hides, the radar closes at speed 10 with no delay, and the gift's
            // sound plays.
            Host.Run(0.2f);
            Assert.True(!mesh.enabled && radar.velocidadCierre == 10 && radar.tiempoParaCerrarRadar == 0 && regalo.GetComponent<AudioSource>().isPlaying);
            Host.Run(2f);
            Assert.True(mesh.enabled);

            // After leaving astral without an explosion, stepping on the gift hides it, and it is
            // destroyed 0.2 s later.
            player.SalirAstralSinExplotar();
            Ir(player, new Vector3(0, 0, 20), 0.5f);
            Assert.False(player.enAstral);
            Ir(player, new Vector3(0, 0, 10), 0.2f);
            Assert.False(mesh.enabled);
            Host.Run(0.2f);
            Assert.True(regalo == null);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void KublinsWalkAndDieKublinMemoryPlaysOnceShushusFlee()
        {
            Random.InitState(1);
            PlayerPrefs.SetInt("MemoriasGlobal", 10);
            ThirdPersonChar player = null;
            GameObject conversacion = null, shushu = null;
            activar_Timeline timeline = null;
            Host.Build(() =>
            {
                player = Scene.Level();
                // The first Kublin appears within 5 units of (50, 0) in the xz plane, at height 1.
                Prefabs.Kublins(new Vector3(50, 0, 0), 58);
                timeline = Prefabs.TimelineMemoria("MemoriaKublin");
                Scene.Set(Object.FindObjectOfType<LevelManager>(), ("timelineKublin", timeline));
                conversacion = Scene.Get<GameObject>(Prefabs.KublinNPC(new Vector3(0, 0, 30)), "desactivarConversacion");
                shushu = Prefabs.Shushu(new Vector3(-30, 0, 0)).gameObject;
            });
            Host.Run(1.05f);
            var primero = GameObject.Find("Kublin(Clone)");
            Vector3 p0 = primero.transform.position;
            Assert.True(p0.x >= 45 && p0.x <= 55 && p0.z >= -5 && p0.z <= 5 && p0.y == 1);
            Assert.InRange(primero.transform.localScale.x, 0.3f, 0.5f);
            // One more second brings a second Kublin. The first one moves 2 to 4.2 units along +x,
            // and its z is unchanged to three decimals.
            Host.Run(1f);
            Assert.Equal(2, Object.FindObjectsOfType<Move_kublin>().Length);
            Assert.InRange(primero.transform.position.x - p0.x, 2f, 4.2f);
            Assert.Equal(p0.z, primero.transform.position.z, 3);
            Host.Run(6f);
            // Six more seconds and the first Kublin is gone.
            Assert.True(primero == null);

            // Reaching the NPC at z 30 hides the conversation, plays the memory, sets Kublin to 1
            // and raises MemoriasGlobal from 10 to 11.
            Ir(player, new Vector3(0, 0, 30), 0.1f);
            Assert.True(!conversacion.activeSelf && Playing(timeline) && PlayerPrefs.GetInt("Kublin") == 1);
            Assert.Equal(11, PlayerPrefs.GetInt("MemoriasGlobal"));
            // After the timeline is stopped, leaving and returning does not replay it or raise the
            // counter again.
            timeline.timeline.Stop();
            Ir(player, new Vector3(0, 0, 10), 0.1f);
            Ir(player, new Vector3(0, 0, 30), 0.1f);
            Assert.False(Playing(timeline));
            Assert.Equal(11, PlayerPrefs.GetInt("MemoriasGlobal"));

            // Approaching Shushu at x -30 makes it flee past x -32. Five seconds after the player
            // leaves, it is back exactly at its start.
            Ir(player, new Vector3(-15, 0, 0), 1f);
            Assert.True(shushu.transform.position.x < -32);
            Ir(player, new Vector3(0, 0, 30), 5f);
            Assert.Equal(new Vector3(-30, 0, 0), shushu.transform.position);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void RedRadarTurnsDestructiblesToParticles()
        {
            GameObject cerca = null, lejos = null;
            Host.Build(() =>
            {
                Prefabs.AstralLevel(Sounds);
                var escombros = Prefabs.Prefab("Escombros");
                Scene.Add<ParticleSystem>(escombros);
                GameObject Roca(float z)
                {
                    var g = Scene.Obj("Roca", tag: "Destructible", position: new Vector3(0, 0, z));
                    Scene.Add<BoxCollider>(g);
                    Scene.Add<Destructibles>(g, ("deathParticles", escombros));
                    return g;
                }
                // Only the rock at z 10 is expected to be destroyed within 0.5 s, and its debris
                // clone appears at its position.
                cerca = Roca(10);
                lejos = Roca(40);
            });
            Host.Run(0.5f);
            Assert.True(cerca == null && lejos != null);
            Assert.Equal(new Vector3(0, 0, 10), GameObject.Find("Escombros(Clone)").transform.position);
            Assert.Empty(Host.Errors);
        }
    }
}
