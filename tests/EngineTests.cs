/*
 * Two scenes are built in code and driven frame by frame through Host. The first checks several
 * things in order: timed self-destruction, a trigger volume firing a UnityEvent whose listeners
 * are attached after loading, the saved dialogue id, and that the event object does not come back
 * on reload. The second runs the game's Program.Main from start to end and checks the progress it
 * leaves in PlayerPrefs.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A scene of a few real scripts, run over frames on the engine stand-in as Unity would run it.
    public class EngineTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Host.Reset runs before each one.
        /// </summary>
        public EngineTests() { Host.Reset(); }

        [Fact]
        public void TimersTriggersEventsAndSavedIdsBehaveAsInUnity()
        {
            GameObject player = null, temporal = null, puerta = null;
            Evento evento = null;
            Host.AddScene("Nivel", () =>
            {
                player = Scene.Obj("Player", tag: "Player", position: new Vector3(0, 0, -10));
                Scene.Add<BoxCollider>(player);
                temporal = Scene.Obj("Humo");
                Scene.Add<destruir_gameObject>(temporal, ("tiempoParaAutoDestruir", 2f));
                puerta = Scene.Obj("Puerta");
                puerta.SetActive(false);
                var zona = Scene.Obj("Evento");
                Scene.Add<BoxCollider>(zona, ("isTrigger", true), ("size", new Vector3(4, 4, 4)));
                evento = Scene.Add<Evento>(zona);
                Scene.Add<DialogoMoswigID>(zona, ("NombreMoswig", "MoswigPuente"));
            });
            Host.LoadScene(0);
            // The listeners can only be attached after LoadScene, because evento is assigned
            // inside the scene builder that loading runs.
            Scene.Get<UnityEngine.Events.UnityEvent>(evento, "evento").AddListener(() => puerta.SetActive(true));
            Scene.Get<UnityEngine.Events.UnityEvent>(evento, "evento").AddListener(() => evento.DestruirConTiempo(1f));

            // Running 1.9 s and then 0.2 s brackets the 2 s lifetime given to Humo: it is alive at
            // 1.9 s and gone by 2.1 s.
            Host.Run(1.9f);
            Assert.True(temporal != null);
            Host.Run(0.2f);
            Assert.True(temporal == null);

            // The trigger box is 4 units wide and centred at the origin, so it spans -2..2 on each
            // axis. At z = -10 the player was outside it; at the origin the player is inside, and
            // the next frame fires the event.
            player.transform.position = Vector3.zero;
            Host.Frame();
            Assert.True(puerta.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("MoswigPuente"));
            // DestruirConTiempo(1f) was queued by the event, so 0.9 s and 1.1 s bracket that
            // delay.
            Host.Run(0.9f);
            Assert.True(evento != null);
            Host.Run(0.2f);
            Assert.True(evento == null);

            // The builder creates a new Evento on every load. With MoswigPuente now saved as 1,
            // Find returning null after one frame shows that the reloaded Evento is removed.
            Host.LoadScene(0);
            Host.Frame();
            Assert.Null(GameObject.Find("Evento"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheStartPlaysItsLevelThroughToTheSave()
        {
            // Main must return 0 and leave one fragment and level 1 saved.
            Assert.Equal(0, Program.Main());
            Assert.Equal(1, PlayerPrefs.GetInt("CantidadFragmentosTotal"));
            Assert.Equal(1, PlayerPrefs.GetInt("levelInt"));
        }
    }
}
