/*
 * xUnit tests of the dialogue system. They cover talking to NPCs through DialogueTrigger and its
 * dialogue manager, automatic and timed dialogues, and timelines paused by a dialogue. They also
 * cover quests, collectors, one-time ids and Steam achievements kept in PlayerPrefs. Level builds
 * a scene with a Kriptos NPC 10 units ahead and runs it 0.1 s. GoTo and Talk move the player and
 * drive the Accion input, and RunUntil waits for a condition and returns roughly how long it took.
 * Progress is checked through Pref, which reads PlayerPrefs keys.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class DialogueTests
    {
        public DialogueTests() { Host.Reset(); }

        ThirdPersonChar player;
        /// <summary>
        /// The point the tests use to step away from NPCs, 20 units past those placed at z 10.
        /// </summary>
        static readonly Vector3 Lejos = At(0, 30);
        static Vector3 At(float x, float z) => new Vector3(x, 0, z);
        static int Pref(string key) => PlayerPrefs.GetInt(key);

        DialogueTrigger Level(Action more = null, params string[] oraciones)
        {
            DialogueTrigger npc = null;
            // more runs after the NPC exists, so a callback can find and configure its
            // DialogueTrigger.
            Host.Build(() => { player = Scene.Level("button", "char"); npc = Scene.Npc(At(0, 10), "Kriptos", oraciones); more?.Invoke(); });
            Host.Run(0.1f);
            return npc;
        }

        void GoTo(Vector3 p) { player.transform.position = p; Host.Run(0.1f); }

        /// <summary>
        /// The returned time is 0.02 times the frames stepped, so a condition met after 8 frames
        /// returns 0.16. At max it stops stepping and the assert fails.
        /// </summary>
        static float RunUntil(Func<bool> done, float max = 10)
        {
            float t = 0;
            for (; !done() && t < max; t += 0.02f) Host.Frame();
            Assert.True(done());
            return t;
        }

        /// <summary>
        /// Two frames follow the press, so the asserts after it see its effect.
        /// </summary>
        static void Accion() { Host.Press("Accion"); Host.Frame(); Host.Frame(); }

        /// <summary>Walks into the NPC, says its one sentence through and steps out.</summary>
        void Talk(DialogueTrigger npc)
        {
            GoTo(npc.transform.position);
            Accion();
            // Waits until the manager reports no next sentence, then the second Accion closes the
            // talk.
            RunUntil(() => !npc.dm.siguienteOracion);
            Accion();
            Host.Run(1.1f);
            GoTo(Lejos);
        }

        static GameObject Area(Vector3 p, float size)
        {
            var go = Scene.Obj("Area", position: p);
            Scene.Add<BoxCollider>(go, ("isTrigger", true), ("size", Vector3.one * size));
            return go;
        }

        static activar_Timeline Timeline(params (string, object)[] fields)
        {
            var go = Scene.Obj("Timeline");
            // The director gets a 20 s asset, longer than the waits that follow, so it is still
            // running when checked.
            Scene.Add<PlayableDirector>(go, ("playableAsset", new PlayableAsset { duration = 20 }));
            return Scene.Add<activar_Timeline>(go, fields);
        }

        [Fact]
        public void TalkingToAnNpcTypesEachSentenceAndGivesControlBack()
        {
            var npc = Level(null, "Hola, amigo. Ven.", "Adios.");
            var dm = npc.dm;
            GoTo(npc.transform.position);
            // Standing at the NPC sets its signal animator bool before any talk starts.
            Assert.True(npc.GetComponent<Animator>().GetBool("signal"));

            Accion();
            // Starting the talk locks walking, shows the speaker's name and plays the second sound
            // in the AudioManager list.
            Assert.True(player.isTalking);
            Assert.False(player.puedeCaminar);
            Assert.Equal("Kriptos", dm.nameText.text);
            Assert.True(AudioManager.instance.sounds[1].source.isPlaying);
            RunUntil(() => dm.dialogueText.text == "Hola,");
            // Punctuation pauses the typing. The letter after "Hola," comes 0.12 to 0.2 s later,
            // while after the full stop of "Hola, amigo." the wait is 0.28 to 0.36 s.
            Assert.InRange(RunUntil(() => dm.dialogueText.text.Length > 5), 0.12f, 0.2f);
            RunUntil(() => dm.dialogueText.text == "Hola, amigo.");
            Assert.InRange(RunUntil(() => dm.dialogueText.text.Length > 12), 0.28f, 0.36f);

            // Accion during typing shows the whole sentence at once; the next Accion starts the
            // second sentence from its first letter.
            Accion();
            Assert.Equal("Hola, amigo. Ven.", dm.dialogueText.text);
            Accion();
            Assert.Equal("A", dm.dialogueText.text);
            RunUntil(() => dm.dialogueText.text == "Adios.");
            Host.Run(0.4f);

            // Accion after the last sentence ends the talk, gives walking back and closes the box
            // animator.
            Accion();
            Assert.False(player.isTalking);
            Assert.True(player.puedeCaminar);
            Assert.False(dm.CajaDialogo.GetBool("isOpen"));

            GoTo(Lejos);
            Assert.False(npc.GetComponent<Animator>().GetBool("signal"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AnAutomaticDialogueStartsOnEntryAdvancesAloneAndRemovesItsTrigger()
        {
            var npc = Level(null, "Uno.", "Dos.");
            // Set after the build: entering starts the dialogue, and sentences advance without
            // Accion.
            Scene.Set(npc, ("activarCuandoEntra", true), ("reproducirAutomaticamente", true));
            var dm = npc.dm;
            GoTo(npc.transform.position);
            Assert.True(player.isTalking);
            RunUntil(() => dm.dialogueText.text == "Uno.");
            Host.Run(2.7f);   // the pause after '.', then 2.5 s
            Assert.Equal("Uno.", dm.dialogueText.text);
            Host.Run(0.2f);
            // Between 2.7 s and 2.9 s after "Uno." is complete, the second sentence begins.
            Assert.StartsWith("D", dm.dialogueText.text);
            RunUntil(() => dm.dialogueText.text == "Dos.");
            Host.Run(3f);
            Assert.False(player.isTalking);
            Assert.True(player.puedeCaminar);
            // 3 s after the last sentence is complete, the talk has ended and the trigger object
            // is destroyed.
            Assert.True(npc == null);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AStartingDialogueWaitsItsTimeAndChangesSceneAtItsEnd()
        {
            Host.AddScene("Nivel");
            Host.AddScene("Siguiente");
            // activarCuandoInicia starts the dialogue tiempoInicio after start. Level already ran
            // 0.1 s, so at 0.9 s the manager is still idle and at 1.1 s it is in use.
            var npc = Level(() => Scene.Set(Object.FindObjectOfType<DialogueTrigger>(), ("activarCuandoInicia", true),
                ("tiempoInicio", 1f), ("cambiarDeEscena", true)), "Despierta.");
            Host.Run(0.8f);
            Assert.False(npc.dm.dmEnUso);
            Host.Run(0.2f);
            Assert.True(npc.dm.dmEnUso);
            RunUntil(() => npc.dm.dialogueText.text == "Despierta.");
            Host.Run(0.4f);
            Accion();
            Assert.False(npc.dm.dmEnUso);
            Host.Run(3.1f);
            // Closing a dialogue with cambiarDeEscena set leads, within 3.1 s, to Siguiente
            // becoming the active scene.
            Assert.Equal("Siguiente", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ATimelinePausedForTheRedEyesDialogueResumesAndTheTextStillsAtItsEnd()
        {
            DialogueTrigger moswig = null;
            activar_Timeline tl = null;
            Level(() =>
            {
                Scene.Dialogos("DialogoMemoria", true);
                moswig = Scene.Npc(Lejos, "Moswig", "Te veo.");
                // A memory dialogue with Moswig's red eyes, opened on entry. The timeline below
                // names it as its triggerDialogo.
                Scene.Set(moswig, ("dialogoNormal", false), ("dialogoMemoria", true), ("activarCuandoEntra", true),
                    ("ojosRojosMoswig", true), ("moswigAnim", player.mochi.GetComponent<Animator>()));
                tl = Timeline(("triggerDialogo", moswig));
            });
            var dm = moswig.dm;
            var temblor = dm.GetComponent<TextoTiembla>();
            Assert.False(temblor.enabled);
            // The text's rest position, compared again after the shaking stops.
            var quieto = dm.dialogueText.transform.localPosition;
            Host.Run(1f);
            tl.PausarTimelineMientrasDialogo();
            Host.Run(0.1f);
            Assert.Equal(PlayState.Paused, tl.timeline.state);
            Assert.True(temblor.enabled);
            // While the dialogue runs, the timeline is Paused, TextoTiembla is on and the text has
            // moved from rest.
            Assert.NotEqual(quieto, dm.dialogueText.transform.localPosition);
            RunUntil(() => dm.dialogueText.text == "Te veo.");
            Host.Run(0.4f);
            Accion();
            Accion();
            // After the two presses the timeline plays again, the player's Animator is on, and the
            // text stops shaking and returns to rest.
            Assert.Equal(PlayState.Playing, tl.timeline.state);
            Assert.True(player.GetComponent<Animator>().enabled);
            Assert.False(temblor.enabled);
            Assert.Equal(quieto, dm.dialogueText.transform.localPosition);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AQuestOpensTheDialogueOfItsStageAndAdvancesItAtTheEnd()
        {
            // Quest stage 1, with 3 memories matching the quest's target of 3.
            PlayerPrefs.SetInt("QuestKriptos", 1); PlayerPrefs.SetInt("MemoriasKriptos", 3);
            var npcs = new DialogueTrigger[4];
            Quest quest = null;
            Level(() =>
            {
                var q = Scene.Obj("Quest", position: At(20, 10));
                Scene.Add<SphereCollider>(q, ("isTrigger", true), ("radius", 8f));
                for (int i = 0; i < 4; i++) npcs[i] = Scene.Npc(At(20, 10), "Kriptos", "Etapa " + i + ".");
                quest = Scene.Add<Quest>(q, ("cantidadObjetivoMemorias", 3), ("nombreQuest", "QuestKriptos"),
                    ("nombreMemorias", "MemoriasKriptos"), ("dialogos", npcs));
                foreach (var n in npcs) n.quest = quest;
            });
            // Entering the radius-8 quest sphere enables only the third of the four NPCs, index 2.
            GoTo(At(20, 4));
            Assert.Equal(new[] { false, false, true, false }, Array.ConvertAll(npcs, n => n.enabled));
            Talk(npcs[2]);
            Assert.Equal("Etapa 2.", npcs[2].dm.dialogueText.text);
            // Finishing that dialogue moves QuestKriptos from 1 to 2.
            Assert.Equal(2, Pref("QuestKriptos"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void CollectorAndKouWriteTheirStagesFromMemoriesAndDialoguesUsed()
        {
            DialogueTrigger coleccionista = null, kou0 = null, kou1 = null;
            Level(() =>
            {
                coleccionista = Scene.Npc(At(20, 10), "Coleccionista", "Traeme memorias.");
                Scene.Add<Collector>(Area(At(20, 10), 8), ("dialogos", new[] { coleccionista.gameObject }));
                kou0 = Scene.Npc(At(-20, 10), "Kou", "Hola.");
                kou1 = Scene.Npc(At(-23, 13), "Kou", "Otra vez.");
                Scene.Add<Kou>(Area(At(-20, 10), 12), ("dialogos", new[] { kou0.gameObject, kou1.gameObject }));
            });
            Talk(coleccionista);
            GoTo(coleccionista.transform.position);
            // Coming back after the first talk sets TheCollector to 1; once the Collector key is
            // set, the next frame makes it 3.
            Assert.Equal(1, Pref("TheCollector"));
            PlayerPrefs.SetInt("Collector", 1);
            Host.Frame();
            Assert.Equal(3, Pref("TheCollector"));
            GoTo(Lejos);
            PlayerPrefs.SetInt("CantidadMemoriasRecolectadasDesierto", 7); PlayerPrefs.SetInt("TheCollector", 4);
            GoTo(coleccionista.transform.position);
            // Once at stage 4, coming back with 7 desert memories leaves it at 4.
            Assert.Equal(4, Pref("TheCollector"));

            GoTo(kou0.transform.position);
            // Of the two Kou dialogues, only the first is usable at the start. After it is used,
            // coming back sets QuestKou to 1 and makes only the second usable.
            Assert.True(kou0.puedeUsarEstaConversacion && !kou1.puedeUsarEstaConversacion);
            Talk(kou0);
            GoTo(kou0.transform.position);
            Assert.Equal(1, Pref("QuestKou"));
            Assert.True(kou1.puedeUsarEstaConversacion && !kou0.puedeUsarEstaConversacion);
            GoTo(Lejos);
            PlayerPrefs.SetInt("CantidadMemoriasRecolectadasBosque", 6);
            GoTo(kou0.transform.position);
            // 6 forest memories raise QuestKou to 2, and the CartaKou key raises it to 3 on the
            // next frame.
            Assert.Equal(2, Pref("QuestKou"));
            PlayerPrefs.SetInt("CartaKou", 1);
            Host.Frame();
            Assert.Equal(3, Pref("QuestKou"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ShushusAreCountedAfterTheirTalkAndTheThirdPlaysTheTimeline()
        {
            // One Shushu and four memories are already counted, so the two talks here reach three
            // Shushus.
            PlayerPrefs.SetInt("ShushusGlobal", 1); PlayerPrefs.SetInt("MemoriasGlobal", 4);
            var shushus = new DialogueTrigger[2];
            activar_Timeline tl = null;
            GameObject saving = null;
            Level(() =>
            {
                saving = GameObject.FindWithTag("Saving");
                for (int i = 0; i < 2; i++)
                {
                    var area = Area(At(20 * i - 10, 10), 6);
                    shushus[i] = Scene.Npc(area.transform.position, "Shushu", "Shu.");
                    shushus[i].transform.SetParent(area.transform);
                    // Each area holds a Shushu NPC named Shushu0 or Shushu1, the key it is saved
                    // under.
                    Scene.Add<Shushu_Hoja>(area, ("dialogo", shushus[i].gameObject), ("NombreShushu", "Shushu" + i));
                }
                tl = Timeline();
                Scene.Add<MemoriaID>(tl.gameObject, ("NombreMemoria", "MemoriaShushus"));
                Object.FindObjectOfType<LevelManager>().timelineShushus = tl;
            });
            // The Shushu NPC starts inactive.
            Assert.False(shushus[0].gameObject.activeSelf);
            Talk(shushus[0]);
            Assert.Equal(1, Pref("Shushu0"));
            Assert.True(saving.activeSelf);
            Assert.Equal(2, Pref("ShushusGlobal"));
            // One talk marks Shushu0 and adds one each to ShushusGlobal and MemoriasGlobal. It
            // also shows the saving indicator, which hides again within 3 s.
            Assert.Equal(5, Pref("MemoriasGlobal"));
            Host.Run(3f);
            Assert.False(saving.activeSelf);

            Talk(shushus[1]);
            Assert.Equal(PlayState.Playing, tl.timeline.state);
            // The third Shushu plays the Shushus timeline and registers its MemoriaShushus id,
            // counting one more memory.
            Assert.Equal(1, Pref("MemoriaShushus"));
            Assert.Equal(6, Pref("MemoriasGlobal"));
            GoTo(shushus[1].transform.position); GoTo(Lejos);
            // Revisiting an already counted Shushu adds no memory.
            Assert.Equal(6, Pref("MemoriasGlobal"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void OneTimeIdsAreStoredAndHideTheirObjectsTheNextTime()
        {
            // Places the three one-time id objects; scene index 1 runs it too, so the reload can
            // check them against the saved keys.
            void Ids()
            {
                Scene.Add<DialogoAlasID>(Area(At(20, 10), 4), ("NombreAla", "DialogoAla1"));
                Scene.Add<DialogoMoswigID>(Area(At(-20, 10), 4), ("NombreMoswig", "DialogoMoswig1"));
                Scene.Add<GuardarID>(Scene.Obj("Cofre"), ("nombreSave", "Cofre1"));
            }
            Host.AddScene("Nivel");
            // Scene index 1 rebuilds the same objects for the reload.
            Host.AddScene("Nivel otra vez", Ids);
            Level(Ids);
            var lm = Object.FindObjectOfType<LevelManager>();
            var saving = lm.saving;
            GoTo(At(20, 10));
            Assert.Equal(1, Pref("DialogoAla1"));
            Host.Run(2.8f);
            Assert.True(saving.activeSelf);
            Host.Run(0.2f);
            // Entering the wing dialogue area stores its key at once and shows the saving
            // indicator for between 2.8 and 3 s.
            Assert.False(saving.activeSelf);
            Object.FindObjectOfType<DialogoMoswigID>().RegistrarID();
            Object.FindObjectOfType<GuardarID>().GuardarNuevoID("Cofre1");
            lm.RegistrarID("TimelineTemplo01", 0);
            lm.SetPlayerPrefsTrue("CofreMemoriaHum");
            // Each of the four ways of storing an id writes 1 under its key.
            Assert.Equal(new[] { 1, 1, 1, 1 }, Array.ConvertAll(new[] { "DialogoMoswig1", "Cofre1", "TimelineTemplo01", "CofreMemoriaHum" }, Pref));

            Host.LoadScene(1);
            Host.Frame();
            Assert.False(Object.FindObjectOfType<DialogoAlasID>(true).gameObject.activeSelf);
            Assert.False(Object.FindObjectOfType<DialogoMoswigID>(true).gameObject.activeSelf);
            // After reloading, the stored ids hide the wing and Moswig objects and remove the
            // chest. The true argument lets FindObjectOfType return inactive objects.
            Assert.Null(Object.FindObjectOfType<GuardarID>(true));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void LeavingAFirstPersonNpcEndsItsDialogueWithoutAThirdPersonPlayer()
        {
            FirstPersonCam p = null;
            DialogueTrigger npc = null;
            Host.Build(() =>
            {
                // Only a first-person player exists here, with no ThirdPersonChar.
                p = Prefabs.FirstPerson(Vector3.zero, 0);
                Scene.Add<cambioDeEscena>(Scene.Obj("LevelLoader"));
                // FirstPerson marks this NPC as one met by the first-person player.
                Scene.Set(npc = Scene.Npc(At(0, 10), "Voz", "Hola."), ("FirstPerson", true));
            });
            p.transform.position = npc.transform.position; Host.Run(0.1f);
            Assert.True(npc.GetComponent<Animator>().GetBool("signal"));
            p.transform.position = Lejos; Host.Run(0.1f);
            Assert.False(npc.GetComponent<Animator>().GetBool("signal"));
            Assert.Empty(Host.Errors);
        }

        /// <summary>
        /// Reads an achievement's unlocked state from the out argument of the Steamworks call.
        /// </summary>
        static bool Logro(string nombre) { Steamworks.SteamUserStats.GetAchievement(nombre, out bool si); return si; }

        [Fact]
        public void TheNineteenthMemoryAndTheQuestKeysUnlockTheirAchievementsOnlyThroughSteam()
        {
            // 17 memories are counted, so two more reach the 19 this test checks for ALL_MEMORIES.
            PlayerPrefs.SetInt("MemoriasGlobal", 17);
            // The keys for the Collector, Kou and Mano quests are already set.
            foreach (var k in new[] { "Collector", "CartaKou", "Mano" }) PlayerPrefs.SetInt(k, 1);
            MemoriaID memoria = null;
            GameObject steam = null;
            Level(() =>
            {
                Scene.Add<SteamIntegration>(steam = Scene.Obj("Steam"));
                Scene.Add<MemoriaID>(Area(At(20, 10), 2), ("NombreMemoria", "Memoria1"));
                memoria = Scene.Add<MemoriaID>(Scene.Obj("MemoriaTimeline"), ("NombreMemoria", "Memoria2"));
            });
            GoTo(At(20, 10));
            // Entering the first memory area unlocks no achievement yet.
            Assert.False(Logro("FIRST_MEMORY"));
            memoria.RegistrarID();
            Assert.Equal(1, Pref("Memoria2"));
            Assert.Equal(19, Pref("MemoriasGlobal"));
            // Registering Memoria2 brings MemoriasGlobal to 19 and unlocks ALL_MEMORIES,
            // COLLECTOR, KOU and FIRST_MEMORY together.
            Assert.All(new[] { "ALL_MEMORIES", "COLLECTOR", "KOU", "FIRST_MEMORY" }, a => Assert.True(Logro(a), a));
            GoTo(Lejos); GoTo(At(20, 10));
            // Revisiting the area does not count its memory again.
            Assert.Equal(19, Pref("MemoriasGlobal"));

            Steamworks.SteamUserStats.ClearAchievement("ALL_MEMORIES");
            memoria.RegistrarID();
            // With the Steam object present, registering again unlocks a cleared achievement.
            Assert.True(Logro("ALL_MEMORIES"));
            Object.DestroyImmediate(steam);
            Steamworks.SteamUserStats.ClearAchievement("KOU");
            memoria.RegistrarID();
            Assert.Equal(19, Pref("MemoriasGlobal"));
            Assert.False(Logro("KOU"));
            // Without the Steam object, registering leaves the count at 19, unlocks nothing and
            // logs a warning.
            Assert.Contains("Warning: NO ESTÁ LA INTEGRACIÓN DE STEAM", Host.Log);
            Assert.Empty(Host.Errors);
        }
    }
}
