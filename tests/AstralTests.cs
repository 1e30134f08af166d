/*
 * xUnit tests of astral mode. Each test resets the host and builds the level that Scene.Level
 * makes from the radar, prism, boost and piramide entries, plus its own trigger zones and
 * components, through Level. It then moves the player with Go or advances time with Host.Frame and
 * Host.Run, and asserts on player flags, radar scan distances, animator bools and audio. Level
 * fills the shared fields player and red, so a test can read them only after calling it. Each test
 * ends by asserting that Host.Errors stayed empty.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityEngine.VFX;
using Xunit;

namespace Game.Tests
{
    public class AstralTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Host.Reset runs before every test and no
        /// scene state carries over.
        /// </summary>
        public AstralTests() { Host.Reset(); }

        /// <summary>
        /// Set inside Level's build callback from the object Scene.Level returns.
        /// </summary>
        ThirdPersonChar player;
        /// <summary>
        /// The scene's EsferaRadar, which the player's rad_rojo points at while the red sphere
        /// holds them in astral.
        /// </summary>
        EsferaRadar red;

        /// <summary>
        /// The level is built first and the test's extra objects after it, so a callback can
        /// already use player, as PrismMarkerFollowsTheNearestDomo does when it parents its
        /// detector. red is looked up only after Host.Build returns, so it sees the whole built
        /// scene.
        /// </summary>
        void Level(System.Action more)
        {
            Host.Build(() => { player = Scene.Level("radar", "prism", "boost", "piramide"); more(); });
            red = Object.FindObjectOfType<EsferaRadar>();
        }

        /// <summary>The player steps onto a point (the host moves it) and one frame runs.</summary>
        void Go(float x, float z) { player.transform.position = new Vector3(x, 0, z); Host.Frame(); }

        /// <summary>A trigger box (or, with parent, a trigger ball below it).</summary>
        static GameObject Zone(string name, Vector3 at, string tag = "Untagged", float size = 2, Transform parent = null)
        {
            var g = Scene.Obj(name, parent, tag, at);
            // Without a parent the box is size units on each side (2 by default). Under a parent
            // the sphere keeps its default radius and the size argument is not used.
            if (parent == null) Scene.Add<BoxCollider>(g, ("isTrigger", true), ("size", Vector3.one * size));
            else Scene.Add<SphereCollider>(g, ("isTrigger", true));
            return g;
        }

        /// <summary>
        /// Array.Find gives null for a name not in sounds, so asking for an unknown sound throws a
        /// NullReferenceException instead of returning false.
        /// </summary>
        static bool Playing(string sound) => System.Array.Find(AudioManager.instance.sounds, s => s.name == sound).source.isPlaying;

        [Fact]
        public void PrismOpensAstralUntilTheRadarClosesThenToriiTakesThePlayerBack()
        {
            GameObject astral = null, real = null;
            Animator rojo = null;
            Level(() =>
            {
                // The prism's ultimoTorii points at a Torii 20 units behind the start, where the
                // player is expected to end up once astral closes.
                Scene.Prism(Vector3.zero, ("ultimoTorii", Scene.Obj("Torii", position: new Vector3(0, 1, -20)).transform));
                (astral, real) = (Scene.Obj("Puente", tag: "Astral"), Scene.Obj("Muro", tag: "Real"));
                // A red-tagged zone with an animator whose escaneado bool shows whether it has
                // been scanned.
                rojo = Scene.Add<Animator>(Zone("Rojo", new Vector3(2, 0, -2), "Rojo", 1));
            });
            // 0.04 s is enough for the prism to open astral and for the red sphere to start at its
            // full scan distance.
            Host.Run(0.04f);
            Assert.True(player.enAstral && player.rad_rojo == red && red.sphere01.enabled && red.decal.enabled && Playing("radar"));
            // While astral is on, the bridge tagged Astral shows and the wall tagged Real hides;
            // they swap back when astral closes.
            Assert.True(astral.activeSelf && !real.activeSelf && red.ScanDistance == red.maxScanDistance);

            Host.SetValue("Movement", new Vector2(0, 1)); // out of the prism, on and on
            // Four seconds after leaving the prism, astral is still on, so the sphere closes
            // gradually rather than at once.
            Host.Run(4f);
            Assert.True(player.enAstral);
            // Steps at most 300 frames while astral lasts, so a sphere that never closes fails the
            // next assert instead of hanging.
            for (int i = 0; i < 300 && player.enAstral; i++) Host.Frame();
            // On closing, the red radar is released, sphere and decal turn off, and puedeAstral
            // drops, blocking re-entry for a short while.
            Assert.True(!player.enAstral && player.rad_rojo == null && !red.sphere01.enabled && !red.decal.enabled && !player.puedeAstral);
            Assert.True(!astral.activeSelf && real.activeSelf);
            // puedeAstral comes back within 0.35 s of closing.
            Host.Run(0.35f);
            Assert.True(player.puedeAstral);
            // About 1.1 s after closing, the player stands at the Torii's z of -20, checked to one
            // decimal place.
            Host.Run(0.75f);
            Assert.Equal(-20, player.transform.position.z, 1);
            // control comes back, the player walks into the prism again and the sphere opens in full
            for (int i = 0; i < 300 && !player.enAstral; i++) Host.Frame();
            // Re-entering gives the full maxScanDistance again, not the shrunken distance left
            // from the last visit.
            Assert.True(red.ScanDistance == red.maxScanDistance);
            Host.Run(3f); // the red object scanned again stays scanned while in astral
            Assert.True(player.enAstral && rojo.GetBool("escaneado"));
            // a prism left disabled (a red Hum caught) comes back once the player has no prism state
            var prisma = Object.FindObjectOfType<recargaRojo>();
            (prisma.inhabilitado, player.prisma) = (true, true);
            // Both flags were set before this frame. The prism stays disabled while the player
            // still has prism state, and is enabled again on the first frame after player.prisma
            // is cleared.
            Host.Frame();
            Assert.True(prisma.inhabilitado);
            player.prisma = false;
            Host.Frame();
            Assert.False(prisma.inhabilitado);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void BlueRadarOpensAstralLightsFragmentsAndClosesWhenLeft()
        {
            Radar blue = null;
            MeshRenderer mesh = null;
            Cubo cubo = null;
            Level(() =>
            {
                // The cube the test later expects to return to (30, 0.5, 30) once astral ends.
                cubo = Prefabs.Cube(30, 30);
                blue = Prefabs.BlueRadar(Vector3.zero);
                // A fragment 7 units away, reached once the blue scan grows past that distance.
                // Its mesh child carries the emission the test reads.
                var f = Zone("Fragmento", new Vector3(0, 0, 7), "Fragmento", 1);
                mesh = Scene.Add<MeshRenderer>(Scene.Obj("Mesh", f.transform));
                Scene.Add<FragmentoMemoria>(f, ("mesh", mesh.gameObject), ("vfxFragmento", Scene.Add<VisualEffect>(f)));
            });
            // Reads the _EmissiveColor the fragment writes into the mesh renderer's property
            // block.
            Color Emission() { var b = new MaterialPropertyBlock(); mesh.GetPropertyBlock(b); return b.GetColor("_EmissiveColor"); }
            Host.Frame();
            Assert.True(player.enAstral && player.radares.Contains(blue) && player.rad_azul == blue && player.rad_actual == blue);
            // On the first frame the blue scan is still under 10 and the fragment has not lit.
            Assert.True(blue.ScanDistance < 10 && Emission() == default);
            Host.Run(0.2f);
            // Within 0.2 s the scan passes 19 units, well beyond the fragment at 7, and the
            // fragment's emission is white times 10.
            Assert.True(blue.ScanDistance > 19 && Emission() == Color.white * 10);
            Host.Run(1f);
            // A second later the scan has shrunk below 19 again.
            Assert.True(blue.ScanDistance < 19);

            player.cuboActual = cubo; // held, as AgarrarCubos leaves it
            cubo.transform.position = new Vector3(2, 6, 8);
            // Walking 40 units away leaves the blue radar. The radar lists empty, the held cube
            // returns to its spawn, the scan drops to minScanDistance and the emission is zeroed.
            Go(0, -40);
            Assert.True(!player.enAstral && player.rad_azul == null && player.rad_actual == null && player.radares.Count == 0);
            Assert.Equal(new Vector3(30, 0.5f, 30), cubo.transform.position);
            Assert.True(blue.ScanDistance == blue.minScanDistance && Emission() == Color.white * 0);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ControlOffStopsCameraRadarAndScreenControlOnRestoresThem()
        {
            Level(() => Scene.Prism(Vector3.zero));
            Host.Run(0.04f);
            var control = player.GetComponent<ControlDisable>();
            var cam = player.ThirdPersonCam;
            // The camera max speeds are saved so the test can check that ActivarControl restores
            // exactly these values.
            float x = cam.m_XAxis.m_MaxSpeed, y = cam.m_YAxis.m_MaxSpeed;

            // This variant keeps astral open. The red sphere stops closing (velocidadCierre 0) and
            // the screen UI hides, but the camera speeds stay as they were.
            control.DesactivarControlSinSalirDelAstral();
            Assert.True(player.enAstral && red.velocidadCierre == 0 && !player.UIPantalla.activeSelf && cam.m_XAxis.m_MaxSpeed == x);
            // With control back, the closing speed is restored from velocidadCierreAux and the
            // screen UI shows again.
            control.ActivarControl();
            Assert.True(red.velocidadCierre == red.velocidadCierreAux && player.UIPantalla.activeSelf);

            // The full variant also leaves astral and zeroes the speed of both camera axes.
            control.DesactivarControl();
            Assert.True(!player.enAstral && !player.UIPantalla.activeSelf && cam.m_XAxis.m_MaxSpeed == 0 && cam.m_YAxis.m_MaxSpeed == 0);
            control.ActivarControl();
            Assert.True(cam.m_XAxis.m_MaxSpeed == x && cam.m_YAxis.m_MaxSpeed == y && player.UIPantalla.activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void BoostOutsideAstralRechargesAfterItsCooldownAndControlOffEndsIt()
        {
            Animator parent = null;
            GameObject t = null;
            Radar blue = null;
            Level(() =>
            {
                // A blue radar 60 units away, out of reach until the player is moved there.
                blue = Prefabs.BlueRadar(new Vector3(0, 0, 60));
                parent = Scene.Add<Animator>(Scene.Obj("Boost"));
                // The trigger is a ball under the animated Boost parent, and its Boost component
                // gets a 1 s cooldown.
                t = Zone("Trigger", Vector3.zero, parent: parent.transform);
                Scene.Add<Boost>(t, ("boostVFX", Scene.Add<VisualEffect>(t)), ("boostCargadoVFX", Scene.Add<VisualEffect>(parent.gameObject)),
                    ("audioBoostCargado", Scene.Add<AudioSource>(t)), ("tiempoCooldown", 1f));
            });
            var col = t.GetComponent<SphereCollider>();
            // The player starts on the boost, so one frame is enough to boost them (cantidadBoost
            // 1) and play the boost sound.
            Host.Frame();
            Assert.True(player.boosteado && player.cantidadBoost == 1 && Playing("boost") && !parent.GetBool("Off"));
            Go(0, -20);
            // 0.25 s after leaving, the collider is off and the parent's On flag is set. At 1.25
            // s, past the 1 s cooldown, the collider is back, On is cleared and the recharge sound
            // plays.
            Host.Run(0.25f);
            Assert.True(!col.enabled && parent.GetBool("On"));
            Host.Run(1f);
            Assert.True(col.enabled && !parent.GetBool("On") && t.GetComponent<AudioSource>().isPlaying);

            Go(0, 60); // boosted into a blue radar: control goes off, the blue scan shrinks
            // The boost carries on inside the blue radar, and no red radar is involved.
            Assert.True(player.enAstral && player.rad_rojo == null && player.boosteado);
            // Turning control off ends the boost as well as hiding the UI and shrinking the blue
            // scan to its minimum.
            player.GetComponent<ControlDisable>().DesactivarControl();
            Assert.True(!player.boosteado && !player.UIPantalla.activeSelf && blue.ScanDistance == blue.minScanDistance);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void RefillsInAstralSetAndMaxTheRadarAndUvasMakeHumsVulnerable()
        {
            GameObject energia = null;
            MeshRenderer orbe = null;
            Hum hum = null;
            Level(() =>
            {
                Scene.Prism(Vector3.zero);
                // Raises the red sphere's maximum to 30, so the two refills give different values:
                // 10 from BoostRecarga and 30 from Energia.
                Scene.Set(Object.FindObjectOfType<EsferaRadar>(), ("maxScanDistance", 30f));
                var r = Zone("Recarga", new Vector3(20, 0, 0));
                Scene.Add<BoostRecarga>(r, ("boostVFX", Scene.Add<VisualEffect>(r)));
                // The energy object starts at x 40; its orb is moved onto the player later to fire
                // it.
                energia = Scene.Obj("Energia", position: new Vector3(40, 0, 0));
                orbe = Scene.Add<MeshRenderer>(Scene.Obj("Orbe", energia.transform));
                var e = Zone("Rayos", Vector3.zero, parent: orbe.transform);
                Scene.Add<Energia>(e, ("boostVFX", Scene.Add<VisualEffect>(e)), ("rayosVFX", Scene.Add<VisualEffect>(e)));
                // Red grapes at x 60 and a bunch of uvas at x 80, along the player's path on x.
                Scene.Add<UvasRojas>(Zone("UvasRojas", new Vector3(60, 0, 0)));
                var u = Zone("Uvas", Vector3.zero, parent: Scene.Obj("Racimo", position: new Vector3(80, 0, 0)).transform);
                Scene.Add<uvas>(u, ("anim", Scene.Add<Animator>(u)));
                var h = Scene.Obj("Hum", tag: "Hum", position: new Vector3(0, 0, 60));
                Scene.Add<Light>(Scene.Obj("Luz", h.transform));
                Scene.Add<NavMeshAgent>(h);
                // A fixed Hum 60 units away whose vulnerable flag the bunch of uvas should set.
                hum = Scene.Add<Hum>(h, ("anim", Scene.Add<Animator>(h)), ("pointA", h.transform), ("humFijo", true), ("deathParticles", Scene.Obj("Muerte")));
            });
            Host.Run(0.04f);
            Assert.Equal(30, red.ScanDistance);

            Go(20, 0);
            // The refill sets the scan to 10 even though it was at 30.
            Assert.Equal(10, red.ScanDistance);
            // Moving the energy onto the player fires it on the next frame: the scan returns to
            // the 30 maximum and the orb hides. 0.9 s later the energy is back at x 40 with its
            // orb shown.
            energia.transform.position = new Vector3(20, 0, 0);
            Host.Frame();
            Assert.True(red.ScanDistance == 30 && !orbe.enabled);
            Host.Run(0.9f);
            Assert.True(energia.transform.position == new Vector3(40, 0, 0) && orbe.enabled);

            Host.Run(3f);
            // tiempoScan is read through Scene.Get; after 3 s it has run down below 29.
            Assert.True(Scene.Get<float>(red, "tiempoScan") < 29);
            Go(60, 0);
            // Red grapes raise tiempoScan above 29.9 but leave the Hum alone.
            Assert.True(Scene.Get<float>(red, "tiempoScan") > 29.9f && !hum.vulnerable);
            Go(80, 0);
            // The uvas bunch makes the Hum vulnerable and plays the piramide sound.
            Assert.True(hum.vulnerable && Playing("piramide"));
            Host.Run(1.1f);
            Assert.Empty(red.uvas.FindAll(u => u != null)); // both bunches are gone
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void RealSpotAndOwlSeeingAnExposedPlayerCloseTheRadars()
        {
            Radar blue = null;
            Level(() =>
            {
                // A blue radar with Poder set, at the player's start.
                blue = Prefabs.BlueRadar(Vector3.zero, ("Poder", true));
                // A RealSpot 6 units ahead, and at x 60 a prism overlapped by an owl boss trigger
                // of size 8.
                Scene.Add<RealSpot>(Zone("RealSpot", new Vector3(0, 0, 6)));
                Scene.Prism(new Vector3(60, 0, 0));
                Scene.Add<BossBuho>(Zone("Buho", new Vector3(60, 0, 0), size: 8));
            });
            Host.Run(0.2f);
            // Astral comes from the blue radar here, so rad_azul is set while rad_actual stays
            // null.
            Assert.True(player.enAstral && player.rad_azul == blue && player.rad_actual == null);
            Go(0, 6);
            // Entering the RealSpot closes astral and empties the radar list at once.
            Assert.True(!player.enAstral && player.radares.Count == 0 && blue.ScanDistance == blue.minScanDistance);

            Host.Frame(); // the closed sphere lets the player go before the next step
            Go(60, 0);
            Host.Frame();
            // Astral opened under the owl makes the sphere close at speed 10, with no wait before
            // closing and no refill held.
            Assert.True(player.enAstral && red.velocidadCierre == 10 && red.tiempoParaCerrarRadar == 0 && player.recarga == null);
            Host.Run(0.4f);
            // Within 0.4 s that close has ended astral and released the red radar.
            Assert.True(!player.enAstral && player.rad_rojo == null);
            Assert.Empty(Host.Errors);
        }

        /// <summary>
        /// Builds an energy pyramid as a trigger box with a renderer and an animator. The cubo flag
        /// picks the behaviour under test, and eventos gets a fresh UnityEvent so the test can hook
        /// a listener to it.
        /// </summary>
        static EnergiaPrisma Piramide(Vector3 at, bool cubo)
        {
            var g = Zone("Piramide", at);
            Scene.Add<MeshRenderer>(g);
            Scene.Add<Animator>(g);
            ParticleSystem Ps(string n) => Scene.Add<ParticleSystem>(Scene.Obj(n, g.transform));
            return Scene.Add<EnergiaPrisma>(g, ("particulasEscaneado", Ps("Escaneado")), ("particulasSpawn", Ps("Spawn")),
                ("sfxSpawn", Scene.Add<AudioSource>(g)), ("cubo", cubo), ("eventos", new UnityEvent()));
        }

        [Fact]
        public void EnergyPrismScannedBlueGivesRedPowerOrRunsCubeEvents()
        {
            EnergiaPrisma poder = null, cubo = null;
            bool evento = false;
            Level(() =>
            {
                Prefabs.BlueRadar(Vector3.zero);
                poder = Piramide(new Vector3(0, 0, 7), false);
                // One pyramid 7 units ahead and one 7 behind the blue radar at the origin.
                cubo = Piramide(new Vector3(0, 0, -7), true);
            });
            // The listener is added after the build, through Scene.Get, to record when the cube
            // pyramid runs its events.
            Scene.Get<UnityEvent>(cubo, "eventos").AddListener(() => evento = true);
            Host.Run(0.3f);
            // After 0.3 s the blue scan has reached the power pyramid and its spawn particles
            // play.
            Assert.True(Scene.Get<ParticleSystem>(poder, "particulasSpawn").isPlaying);
            Go(0, -60); // leaving closes the sphere, which then leaves the pyramids
            Host.Frame();
            Assert.True(!player.enAstral && poder.GetComponent<Animator>().GetBool("astral"));

            Go(0, 7);
            // Touching the scanned pyramid gives prism state and stops walking. After 1.1 s the
            // power pyramid is destroyed, walking resumes and the shine animator's layer 1 is at
            // full weight.
            Assert.True(player.prisma && !player.puedeCaminar);
            Host.Run(1.1f);
            Assert.True(poder == null && player.puedeCaminar && player.shine_anim.GetLayerWeight(1) == 1);

            Go(0, -7);
            // The cube pyramid does not run its events on touch. They fire within 1.1 s, and its
            // mesh renderer is then off.
            Assert.True(!player.puedeCaminar && !evento);
            Host.Run(1.1f);
            Assert.True(evento && player.puedeCaminar && !cubo.GetComponent<MeshRenderer>().enabled);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void PrismMarkerFollowsTheNearestDomo()
        {
            GameObject domo = null;
            Transform marca = null;
            Level(() =>
            {
                // A radius-10 trigger ball parented to the player, so it moves with them, carries
                // prismaCercano.
                var d = Scene.Obj("Detector", player.transform);
                Scene.Add<SphereCollider>(d, ("isTrigger", true), ("radius", 10f));
                marca = Scene.Obj("MarcaPrisma").transform;
                // destTransform is a Casa point 5 units up, where the marker goes when no Domo is
                // near.
                Scene.Add<prismaCercano>(d, ("Player", player), ("prismaTransform", marca), ("destTransform", Scene.Obj("Casa", position: Vector3.up * 5).transform));
                domo = Zone("Domo", new Vector3(0, 0, 8), "Domo");
            });
            Host.Frame();
            // One frame after the build, the marker sits on the Domo 8 units away.
            Assert.True(marca.position == new Vector3(0, 0, 8));
            Object.Destroy(domo);
            Host.Run(0.04f);
            // With the Domo destroyed, the marker falls back to the Casa position.
            Assert.True(marca.position == Vector3.up * 5);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TrenchHidesTheAstralPlayerUntilLeft()
        {
            // Two trench boxes 4 units wide, at z 10 and z 13, overlap from z 11 to 12.
            Level(() => { Scene.Prism(Vector3.zero); Zone("Trinchera", new Vector3(0, 0, 10), "Trinchera", 4); Zone("Trinchera2", new Vector3(0, 0, 13), "Trinchera", 4); });
            // The hiding post-process Volume, read from Esconderse so its weight can be watched.
            var vol = Scene.Get<UnityEngine.Rendering.Volume>(player.GetComponent<Esconderse>(), "volEscondido");
            Host.Run(0.04f);
            Go(0, 10);
            // Once hidden, running is off, astral speed falls to 5, the red sphere stops closing
            // and the crouch animation is on.
            Assert.True(player.escondido && !player.puedeCorrer && player.velocidadAstral == 5 && red.velocidadCierre == 0 && player.anim.GetBool("crouch"));
            Host.Run(0.2f);
            // The volume weight fades in: partway at 0.2 s, full by 0.6 s.
            Assert.InRange(vol.weight, 0.1f, 0.9f);
            Host.Run(0.4f);
            Assert.Equal(1, vol.weight);
            Go(0, 12); // into a second trench beside the first

            Go(0, 30);
            // Only after leaving both trenches does everything come back, with astral speed 15 and
            // the stored closing speed.
            Assert.True(!player.escondido && player.puedeCorrer && player.velocidadAstral == 15 && red.velocidadCierre == red.velocidadCierreAux && !player.anim.GetBool("crouch"));
            Host.Run(0.6f);
            // The volume fades back to 0 within 0.6 s.
            Assert.Equal(0, vol.weight);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TeleportsToriiAndWaterMoveThePlayer()
        {
            Level(() =>
            {
                // The water case runs with a PlayableDirector tagged TimelineAgua in the scene.
                Scene.Add<PlayableDirector>(Scene.Obj("TimelineAgua", tag: "TimelineAgua"));
                Scene.Add<TP>(Zone("TP", new Vector3(0, 0, 20)), ("spawnDestino", Scene.Obj("Destino", position: new Vector3(100, 0, 0)).transform));
                Scene.Add<TP>(Zone("TPTorii", new Vector3(0, 0, 40)), ("torii", true));
                Scene.Add<TP>(Zone("Agua", new Vector3(0, 0, 60)), ("agua", true));
                Scene.Prism(new Vector3(30, 1, 30));
            });
            Go(0, 20);
            // A plain TP moves the player to its spawnDestino within one frame.
            Assert.True(player.transform.position == new Vector3(100, 0, 0));
            Go(0, 40);
            Host.Run(1.1f);
            // The torii teleport takes effect within 1.1 s and leaves the player at x 0, z 0. A
            // further 1.5 s passes before the next step.
            Assert.True(player.transform.position.x == 0 && player.transform.position.z == 0);
            Host.Run(1.5f);

            Go(30, 30);
            Assert.True(player.enAstral);
            Go(0, 60);
            var p = player.transform.position;
            // Water in astral puts the player at the prism's x and z and lifts them above 10.5 at
            // once; 1.1 s later x and z are unchanged.
            Assert.True(player.enAgua && p.x == 30 && p.y > 10.5f && p.z == 30);
            Host.Run(1.1f);
            Assert.True(player.transform.position.x == 30 && player.transform.position.z == 30);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void RadarUIFollowsScanAndStaminaAndScalesInAndOut()
        {
            PlayerPrefs.SetInt("AlasGlobal", 1);
            var naranja = new Color(1, 0.5f, 0);
            RadarUI ui = null;
            Level(() =>
            {
                // The UI starts at scale zero so its scale-in can be measured.
                var g = new GameObject("RadarUI", typeof(RectTransform)) { transform = { localScale = Vector3.zero } };
                // The fill starts orange, so its change to white and back can be seen.
                ui = Scene.Add<RadarUI>(g, ("fill", Scene.Add<Image>(Scene.Obj("Fill", g.transform), ("color", naranja))), ("slider", Scene.Add<Slider>(g)),
                    ("colorNaranja", naranja), ("UIDescanso", true));
                Scene.Add<disminuir_Velocidad>(Zone("Barro", new Vector3(0, 0, 20)));
            });
            Host.Run(0.35f);
            // After 0.35 s the UI has scaled in fully and the fill is white.
            Assert.True(ui.transform.localScale == Vector3.one && ui.fill.color == Color.white);
            // SetMaxScanDistance sets both maxValue and the value itself to 30.
            ui.SetMaxScanDistance(30);
            Assert.True(ui.slider.maxValue == 30 && ui.slider.value == 30);
            ui.SetScanDistance(12);
            Assert.Equal(12, ui.slider.value);
            ui.CerrarUI();
            ui.AbrirUI();
            ui.CerrarUI(); // closes again after being reopened
            // After the second close, the fill image is disabled.
            Assert.False(ui.fill.enabled);

            Go(0, 20); // a mud zone empties the stamina
            // With stamina emptied in the mud, the fill turns orange again.
            Assert.Equal(naranja, ui.fill.color);
            ui.gameObject.SetActive(false);
            Host.Run(0.55f);
            // Deactivating the UI object still lets it scale out, to under 0.01 within 0.55 s.
            Assert.True(ui.transform.localScale.x < 0.01f);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void InvisibleWallRisesForAstralPlayerDodgeMarkClearsOnExit()
        {
            Animator muro = null;
            Level(() =>
            {
                Scene.Prism(new Vector3(0, 0, 20));
                var w = Zone("Muro", new Vector3(0, 0, 10));
                muro = Scene.Add<Animator>(w);
                // dodge_obj starts true so its clearing can be seen.
                muro.SetBool("dodge_obj", true);
                Scene.Add<Activar_invisible>(w);
                Scene.Add<invisible_dodge>(w);
            });
            Go(0, 10);
            // Outside astral, crossing the wall does not set enter.
            Assert.False(muro.GetBool("enter"));
            Go(0, 20);
            // Going from the wall to the prism opens astral and clears dodge_obj as the player
            // leaves the wall zone.
            Assert.True(player.enAstral && !muro.GetBool("dodge_obj"));
            Go(0, 10);
            // Back at the wall while in astral, enter is set.
            Assert.True(muro.GetBool("enter"));
            Assert.Empty(Host.Errors);
        }
    }
}
