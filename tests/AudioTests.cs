/*
 * xUnit tests of the audio components: AudioManager with its named Sounds, Theme_Controller and
 * PlayTheme area music, DontDestroyOnLoad music kept across scenes, FadeOutAudio and mute_Audio.
 * Helpers build each piece as plain GameObjects, with fields assigned directly or through
 * Scene.Set. Scenes are registered with Host.AddScene and loaded by index. Timing asserts use
 * ranges or rounding, and each test ends by checking that Host.Errors is empty.
 */
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Game.Tests
{
    public class AudioTests
    {
        public AudioTests() { Host.Reset(); }

        // An AudioManager as a scene gives it: named Sounds set in the inspector.
        static AudioManager Manager(params Sound[] sounds)
        {
            var m = new GameObject("AudioManager").AddComponent<AudioManager>();
            m.sounds = sounds;
            return m;
        }
        /// <summary>
        /// Each Sound built here loops and has a 100 s clip, long enough that playback never ends
        /// during a test.
        /// </summary>
        static Sound Named(string name, float volume, float pitch = 1, AudioMixerGroup group = null) =>
            new Sound { name = name, volume = volume, pitch = pitch, loop = true, mixerGroup = group, clip = new AudioClip { length = 100 } };

        static GameObject Player(Vector3 at)
        {
            var p = new GameObject("Player") { tag = "Player" };
            p.AddComponent<BoxCollider>();
            p.transform.position = at;
            return p;
        }
        static GameObject Zone<T>(out T script) where T : Component
        {
            var z = new GameObject("Zone");
            z.AddComponent<BoxCollider>().isTrigger = true;
            script = z.AddComponent<T>();
            return z;
        }
        /// <summary>
        /// The DontDestroyOnLoad fields are set through Scene.Set. duration is the fade time the
        /// tests check: halfway after 0.5 s for a duration of 1. The second flag makes this music
        /// remove the previous scene's music.
        /// </summary>
        static AudioSource Music(float volume, float duration, bool previous = false, string tag = "Musica")
        {
            var g = new GameObject("Musica") { tag = tag };
            var s = g.AddComponent<AudioSource>();
            s.volume = volume;
            var d = g.AddComponent<DontDestroyOnLoad>();
            Scene.Set(d, ("duration", duration));
            Scene.Set(d, ("destruirMusicaEscenaAnterior", previous));
            return s;
        }

        [Fact]
        public void SoundManagerPlaysStopsFadesAndPitchesNamedSounds()
        {
            var group = new AudioMixerGroup();
            Sound theme = Named("theme", 0.5f, 1.2f, group), bell = Named("bell", 1);
            AudioManager first = null, second = null;
            Host.AddScene("a", () => first = Manager(theme, bell));
            // Scene b has its own manager with a theme sound, used to check that a second
            // AudioManager does not replace the first.
            Host.AddScene("b", () => second = Manager(Named("theme", 1)));
            Host.LoadScene(0);
            var src = theme.source;
            Assert.Same(first, AudioManager.instance);
            Assert.NotSame(src, bell.source);
            // Each Sound gets its own AudioSource carrying the Sound's clip, volume, pitch, loop
            // and mixer group.
            Assert.Equal((theme.clip, 0.5f, 1.2f, true, group), (src.clip, src.volume, src.pitch, src.loop, src.outputAudioMixerGroup));

            first.Play("theme");
            first.cambiarPitch("theme", 2);
            // The fade starts from volume 0.5, so at 0.5 s it is near 0.25, and by 1.1 s it
            // reaches 0.
            first.fadeAudio("theme", 1, 0);
            Host.Run(0.5f);
            Assert.True(src.isPlaying && src.pitch == 2);
            Assert.InRange(src.volume, 0.2f, 0.3f);
            Host.Run(0.6f);
            Assert.Equal(0, src.volume);
            first.StopPlaying("theme");
            // StopPlaying also puts volume and pitch back to the Sound's own 0.5 and 1.2.
            Assert.Equal((false, 0.5f, 1.2f), (src.isPlaying, src.volume, src.pitch));

            first.PlayConDelay("bell", 2);
            Host.Run(1.9f);
            // Playback time stays 0 until the 2 s delay has passed.
            Assert.Equal(0, bell.source.time);
            Host.Run(0.5f);
            Assert.True(bell.source.time > 0);

            // Between scenes: stopped, played again 0.3 s later, faded out after 5 s over 4 s.
            first.MusicaEntreEscenas("theme");
            Host.Run(0.4f);
            Assert.True(src.isPlaying);
            Host.Run(5.5f);
            // At 5.9 s the fade-out that begins at 5 s is under way, and by 9.5 s it has reached
            // 0.
            Assert.InRange(src.volume, 0.01f, 0.49f);
            Host.Run(3.6f);
            Assert.Equal(0, src.volume);

            first.Play("nothing");
            // An unknown name logs a message naming it instead of throwing.
            Assert.Contains(Host.Log, l => l.Contains("nothing"));

            Host.LoadScene(1);
            Host.Frame();
            // Loading scene b destroys that scene's manager within a frame and keeps the first one
            // as the instance.
            Assert.True(first != null && second == null);
            Assert.Same(first, AudioManager.instance);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AreaThemeFadesOnEntryAndExitAndPlayThemeStartsTitle()
        {
            Sound area = Named("area", 0.5f), title = Named("title", 1);
            GameObject player = null, zone = null;
            Theme_Controller theme = null;
            Host.Build(() =>
            {
                Manager(area, title);
                new GameObject("Title").AddComponent<PlayTheme>();
                zone = Zone(out theme);
                Scene.Set(theme, ("themeString", "area"));
                // The player starts 10 units away, outside the zone at the origin.
                player = Player(new Vector3(10, 0, 0));
            });
            // PlayTheme starts the title during the build; area starts only once the player
            // enters.
            Assert.True(title.source.isPlaying);
            Host.Run(0.1f);
            Assert.False(area.source.isPlaying);

            player.transform.position = Vector3.zero;
            Host.Run(1);
            // Inside the zone, the area theme is playing within 1 s.
            Assert.True(area.source.isPlaying);
            player.transform.position = new Vector3(10, 0, 0);
            Host.Run(1.5f);
            Assert.Equal(0.5f, area.source.volume); // the fade up pending at the exit never starts
            Host.Run(2);
            // After the 1.5 s hold, the volume fades down: partway by 3.5 s after exit and 0 by
            // 6.5 s.
            Assert.InRange(area.source.volume, 0.25f, 0.45f);
            Host.Run(3);
            Assert.Equal(0, area.source.volume);

            player.transform.position = Vector3.zero;
            Host.Run(4);
            Assert.InRange(area.source.volume, 0.05f, 0.15f);
            Host.Run(2.5f);
            // A second entry fades up only to 0.2, not to the Sound's 0.5.
            Assert.Equal(0.2f, area.source.volume, 3);

            theme.heather = true;
            player.transform.position = new Vector3(10, 0, 0);
            // With heather set, leaving destroys the zone object between 4.9 s and 5.2 s after
            // exit.
            Host.Run(4.9f);
            Assert.True(zone != null);
            Host.Run(0.3f);
            Assert.True(zone == null);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void MusicKeptAcrossScenesFadesOutAndMutes()
        {
            AudioSource first = null, second = null, last = null;
            FadeOutAudio fade = null;
            mute_Audio mute = null;
            GameObject player = null;
            Host.AddScene("a", () => first = Music(1, 1));
            Host.AddScene("b", () => second = Music(1, 1));
            // Scene c brings silent, untagged music set to remove the previous scene's music.
            Host.AddScene("c", () => Music(0, 1, previous: true, tag: "Untagged"));
            Host.AddScene("d", () =>
            {
                last = Music(0.6f, 1);
                fade = new GameObject("Fade").AddComponent<FadeOutAudio>();
                Zone(out mute);
                // The mute zone targets scene d's music and unmutes it 1 s after muting.
                mute.Audio = last;
                mute.tiempoParaSacarMute = 1;
                player = Player(new Vector3(10, 0, 0));
            });
            Host.LoadScene(0);
            Host.LoadScene(1);
            Host.Run(0.5f);
            Assert.Equal(1f, first.volume);
            // With duration 1, the second scene's music is half faded after 0.5 s and destroyed
            // within 2.7 s, while the first scene's music stays at full volume.
            Assert.Equal(0.5f, second.volume, 1);
            Host.Run(2.2f);
            Assert.True(first != null && second == null);

            Host.LoadScene(2);
            Host.Run(0.5f);
            Assert.Equal(0.5f, first.volume, 1);
            Host.Run(2.2f);
            // Scene c fades the kept first music the same way and destroys it.
            Assert.True(first == null);

            Host.LoadScene(3);
            player.transform.position = Vector3.zero;
            Host.Run(0.9f);
            // Entering the mute zone mutes the music; it is unmuted again between 0.9 s and 1.1 s.
            Assert.True(last.mute);
            Host.Run(0.2f);
            Assert.False(last.mute);

            fade.StartFadeout();
            Host.Run(0.6f);
            // StartFadeout brings 0.6 down to about 0.3 in 0.6 s, then destroys both the music and
            // the fader.
            Assert.Equal(0.3f, last.volume, 1);
            Host.Run(0.7f);
            Assert.True(last == null && fade == null);
            Assert.Empty(Host.Errors);
        }
    }
}
