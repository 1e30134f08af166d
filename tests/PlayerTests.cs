/*
 * Tests the third-person player and the pieces that react to it: movement relative to the camera,
 * running, jumping and falling; pickups and the saved wing and symbol counts; the wing backpack
 * and the radar; the on-screen counters; the first-person controller; footsteps; and the backpack
 * glow in astral mode. Each test builds a level through Scene.Level, often adding objects inside
 * the same Build call. It feeds input as action values, advances time, and asserts on positions,
 * animator bools, PlayerPrefs and UI text.
 */
using System;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class PlayerTests
    {
        public PlayerTests() { Host.Reset(); }

        /// <summary>
        /// Builds a level with the "alasbell" sound and lets the caller add objects to the same
        /// build. It then runs one frame before returning the player.
        /// </summary>
        static ThirdPersonChar Level(Action<ThirdPersonChar> more = null)
        {
            ThirdPersonChar player = null;
            Host.Build(() => { player = Scene.Level("alasbell"); more?.Invoke(player); });
            Host.Frame();
            return player;
        }

        [Fact]
        public void WalksAndTurnsAlongTheCameraHeadingRunsJumpsAndFalls()
        {
            var p = Level();
            // Both the main camera and the free-look rig turn to yaw 90. Forward input (0,1) then
            // walks along +x, and the player turns to face 90°.
            foreach (var t in new[] { Camera.main.transform, Object.FindObjectOfType<CinemachineFreeLook>().transform })
                t.rotation = Quaternion.Euler(0, 90, 0);
            Host.SetValue("Movement", new Vector2(0, 1));
            Host.Run(1f);
            Assert.InRange(p.transform.position.x, 11f, 12.1f); // velocidadMoswig without wings
            Assert.InRange(p.transform.position.z, -0.01f, 0.01f);
            Assert.InRange(p.transform.eulerAngles.y, 89f, 91f);
            Assert.True(p.anim.GetBool("running") && !p.anim.GetBool("sprinting"));

            // Holding Correr raises the speed and sets the sprinting bool.
            Host.Press("Correr");
            Host.Run(1f);
            Assert.InRange(p.transform.position.x, 28.5f, 30.1f); // velocidadCorriendoAux * 0.9 without wings
            Assert.True(p.anim.GetBool("sprinting"));

            // The run is released and the input zeroed before the jump, so the jump starts from
            // standing and the running bools stay false while in the air.
            Host.Release("Correr");
            Host.SetValue("Movement", Vector2.zero);
            Host.Press("Salto");
            Host.Run(0.4f);
            Assert.True(p.transform.position.y > 0.8f && p.anim.GetBool("jumping") && !p.isGrounded);
            Assert.False(p.anim.GetBool("running") || p.anim.GetBool("sprinting"));
            Host.Run(1f);
            Assert.True(p.isGrounded && !p.anim.GetBool("jumping"));
            Assert.InRange(p.transform.position.y, -0.01f, 0.01f);

            // The player is lifted 8 units. Within 0.5 s the fall bool is set, and within a
            // further 1.5 s the player lands and it clears.
            p.transform.position += new Vector3(0, 8, 0);
            Host.Run(0.5f);
            Assert.True(p.anim.GetBool("fall"));
            Host.Run(1.5f);
            Assert.True(p.isGrounded && !p.anim.GetBool("fall"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void PickupsAddToTheSavedWingsAndSymbolsAndLeaveTheirParticles()
        {
            // Saved counts for the wings and for the level-1 memories are read into the player's
            // counters when the level builds, as checked below.
            PlayerPrefs.SetInt("AlasGlobal", 1);
            PlayerPrefs.SetInt("CantidadMemoriasRecolectadasNivel1", 2);
            Items ala = null, simbolo = null;
            var p = Level(_ =>
            {
                // The particle object sits far below the level, so only the clones spawned at the
                // pickups are counted at the end.
                var fx = Scene.Obj("Particulas", position: new Vector3(0, -50, 0));
                Scene.Add<ParticleSystem>(fx);
                // With no camera turn, forward is +z, so walking reaches the wing at z 3 and then
                // the symbol at z 6.
                ala = Prefabs.Item(new Vector3(0, 1, 3), fx, ("Alas", true));
                simbolo = Prefabs.Item(new Vector3(0, 1, 6), fx, ("Simbolo", true));
            });
            Assert.Equal((1, 2), (p.cantidadAlasRecolectadas, p.Simbolo));
            Host.SetValue("Movement", new Vector2(0, 1));
            Host.Run(0.6f);
            // Each pickup adds one to its counter, giving wings 2 and symbols 3. The orb charge
            // ends at 4.
            Assert.Equal((2, 3, 4f), (p.cantidadAlasRecolectadas, p.Simbolo, p.cargasEsferas));
            // The pickups are still in the scene just after being taken, because each waits its
            // one-second destroy delay.
            Assert.True(ala != null && simbolo != null);
            p.transform.position = Vector3.zero;
            Host.Run(0.3f); // back through the wing before it goes
            // Passing through the wing again before it is destroyed does not count it twice.
            Assert.Equal((2, 3, 4f), (p.cantidadAlasRecolectadas, p.Simbolo, p.cargasEsferas));
            float z = p.transform.position.z;
            Host.Press("Correr");
            Host.Run(0.5f);
            Assert.InRange(p.transform.position.z - z, 13.5f, 14.1f); // velocidadCorriendoAux * 1.4 with two wings
            Host.SetValue("Movement", Vector2.zero);
            Host.Run(1f);
            // Once destroyed, each pickup leaves a particle clone at its own position. The clones
            // are sorted by z to match the wing and then the symbol.
            Assert.True(ala == null && simbolo == null);
            var fxs = Object.FindObjectsOfType<ParticleSystem>().Where(s => s.name == "Particulas(Clone)").Select(s => s.transform.position);
            Assert.Equal(new[] { new Vector3(0, 1, 3), new Vector3(0, 1, 6) }, fxs.OrderBy(v => v.z));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void SumarAlasSavesAndClosesTheRadarWingsLightByStaminaQuitarAlasFlashesZero()
        {
            PlayerPrefs.SetInt("AlasGlobal", 2);
            Radar radar = null;
            // The blue radar starts fully open, with the scan distance at its maximum of 50.
            var p = Level(_ => radar = Scene.Add<Radar>(Scene.Obj("RadarAzul"), ("azul", true), ("maxScanDistance", 50f),
                ("ScanDistance", 50f), ("decal", Scene.Add<DecalProjector>(Scene.Obj("Decal")))));
            Scene.Set(p, ("enAstral", true), ("rad_azul", radar), ("cantidadEsferas", 1));
            // In astral mode sumarAlas adds one wing, to the field and to AlasGlobal, giving 3. It
            // also shrinks the blue radar to its minimum scan distance.
            p.sumarAlas();
            Host.Frame();
            Assert.Equal((3, 3), (p.cantidadAlasRecolectadas, PlayerPrefs.GetInt("AlasGlobal")));
            Assert.Equal(radar.minScanDistance, radar.ScanDistance);

            p.enAstral = false;
            Host.Frame();
            // With 300 stamina and three wings, PrenderAlas lights the first two backpack wings
            // and leaves the third dark.
            p.staminaActual = 300;
            p.PrenderAlas();
            bool Lit(int i) => p.alasMochila[i].GetComponent<Animator>().GetBool("shine");
            Assert.True(Lit(0) && Lit(1) && !Lit(2));

            var texto = Object.FindObjectOfType<CollectableManager>().textoAlasPantalla;
            // quitarAlas zeroes the wings and the save, and turns the counter red. About two
            // seconds after the call, the text is white again and shows "0".
            p.quitarAlas();
            Host.Run(1f);
            Assert.Equal((0, 0, Color.red), (p.cantidadAlasRecolectadas, PlayerPrefs.GetInt("AlasGlobal"), texto.color));
            Host.Run(1.1f);
            Assert.Equal((Color.white, "0"), (texto.color, texto.text));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void CountersShowTheCurrentLevelsSavedCountsAndRefresh()
        {
            // Only the level-1 keys should reach the screen. The level-3 fragment count of 9 must
            // not appear.
            PlayerPrefs.SetInt("AlasGlobal", 2);
            PlayerPrefs.SetInt("CantidadFragmentosNivel1", 3);
            PlayerPrefs.SetInt("CantidadMemoriasRecolectadasNivel1", 1);
            PlayerPrefs.SetInt("CantidadFragmentosNivel3", 9);
            var p = Level();
            var cm = Object.FindObjectOfType<CollectableManager>();
            string[] Textos() => new[] { cm.textoAlasPantalla.text, cm.textoFragmentosPantalla.text, Scene.Get<TextMeshProUGUI>(cm, "textoCartasPantalla").text };
            Assert.Equal(new[] { "2", "3", "1" }, Textos());
            p.sumarAlas();
            // SumarUI(true) refreshes the wing text and SumarUI(false) the card text, giving "3"
            // and "2". The fragment text is refreshed from PlayerPrefs, so it shows the 4 written
            // just before.
            cm.SumarUI(true);
            p.sumarSimbolo();
            cm.SumarUI(false);
            PlayerPrefs.SetInt("CantidadFragmentosNivel1", 4);
            cm.ActualizarFragmentosUI();
            Assert.Equal(new[] { "3", "4", "2" }, Textos());
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void FirstPersonWalksAlongTheCameraWithGravityAndHeadBob()
        {
            FirstPersonCam p = null;
            // The player starts 1 unit up with its head camera at yaw 90, and gravity brings it to
            // the ground within 0.6 s.
            Host.Build(() => p = Prefabs.FirstPerson(new Vector3(0, 1, 0), 90));
            var noise = Object.FindObjectOfType<CinemachineBasicMultiChannelPerlin>();
            Host.Run(0.6f);
            Assert.InRange(p.transform.position.y, -0.01f, 0.01f);
            // The camera noise is off while standing and switches to amplitude 1 while walking.
            Assert.Equal(0, noise.m_AmplitudeGain);
            // The diagonal input covers about 12 units on each axis in one second.
            Host.SetValue("Movement", new Vector2(1, 1));
            Host.Run(1f);
            Assert.InRange(p.transform.position.x, 11.9f, 12.1f);  // forward is +x
            Assert.InRange(p.transform.position.z, -12.1f, -11.9f); // right is -z
            Assert.InRange(p.transform.position.y, -0.01f, 0.01f);
            Assert.Equal(1, noise.m_AmplitudeGain);
            // The look target copies the main camera's rotation.
            Assert.Equal(Camera.main.transform.rotation, p.transform.Find("Target").rotation);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void FootstepPlaysAClipOfTheGroundsKindAtItsPitch()
        {
            Footsteps pasos = null;
            // Each surface gets two clips that share the surface's name, so the last one-shot's
            // name identifies which array was used.
            AudioClip[] Clips(string n) => new[] { new AudioClip { name = n }, new AudioClip { name = n } };
            Level(p =>
            {
                Scene.Add<AudioSource>(p.anim.gameObject);
                pasos = Scene.Add<Footsteps>(p.anim.gameObject, ("stoneClips", Clips("piedra")), ("waterClips", Clips("agua")), ("mudClips", Clips("barro")));
            });
            var suelo = GameObject.FindWithTag("Terrain");
            var fuente = pasos.GetComponent<AudioSource>();
            // Each case sets the ground's tag, runs a frame, then fires a step. Terrain gives
            // stone clips and Agua gives water clips, both at pitch 0.8. Any other tag gives mud
            // clips at pitch 0.5.
            foreach (var (tag, clip, pitch) in new[] { ("Terrain", "piedra", 0.8f), ("Agua", "agua", 0.8f), ("Untagged", "barro", 0.5f) })
            {
                suelo.tag = tag;
                Host.Frame();
                pasos.SendMessage("Step"); // the walk animation's event
                Assert.Equal((clip, pitch), (fuente.oneShots.Last().name, fuente.pitch));
            }
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void BackpackGlowsInAstralAndGoesOutOnceGroundedOutsideIt()
        {
            var p = Level();
            // The backpack animator's moswigShine is off at start and turns on in astral mode.
            var mochila = p.mochi.GetComponent<Animator>();
            Assert.False(mochila.GetBool("moswigShine"));
            p.enAstral = true;
            Host.Frame();
            Assert.True(mochila.GetBool("moswigShine"));
            p.enAstral = false;
            // Leaving astral mode in mid-air keeps the glow on. The glow only goes out after the
            // player lands.
            p.transform.position = new Vector3(0, 3, 0);
            Host.Run(0.3f);
            Assert.True(mochila.GetBool("moswigShine"));
            Host.Run(1f);
            Assert.True(p.isGrounded && !mochila.GetBool("moswigShine"));
            Assert.Empty(Host.Errors);
        }
    }
}
