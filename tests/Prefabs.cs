// Prefabs that only the tests use, as a scene holds them: creatures and their spawners, tutorial hints,
// pickups, the first-person player, a blue radar and a cube. Built from the example's Scene pieces.
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.VFX;
using static Scene;

public static class Prefabs
{
    static GameObject prefabs;

    /// <summary>A prefab asset: kept under an inactive holder, so only its clones play.</summary>
    public static GameObject Prefab(string name, string tag = "Untagged")
    {
        if (prefabs == null) { prefabs = Obj("Prefabs"); prefabs.SetActive(false); }
        return Obj(name, prefabs.transform, tag);
    }

    /// <summary>A level whose player stands in a prism at the origin: in astral mode, the red radar open.</summary>
    public static ThirdPersonChar AstralLevel(params string[] sounds)
    {
        var player = Level(sounds);
        RedRadar(player, 30);
        Prism(Vector3.zero);
        return player;
    }

    /// <summary>A spawner under a prism, with the sphere its Hums patrol.</summary>
    public static Spawner HumSpawner(recargaRojo prism, params (string field, object value)[] fields)
    {
        var s = Obj("Spawner", prism.transform);
        var esfera = Obj("EsferaPatrullar", s.transform);
        Add<SphereCollider>(esfera, ("isTrigger", true), ("radius", 8f));
        var spawner = Add<Spawner>(s, ("esferaPatrullar", esfera), ("size", new Vector3(10, 0, 10)));
        Set(spawner, fields);
        return spawner;
    }

    /// <summary>A Hum as its prefab holds it: agent, animator, light, a trigger that notices cubes, the Focus the radar marks.</summary>
    public static Hum Hum(GameObject go, params (string field, object value)[] fields)
    {
        Add<NavMeshAgent>(go, ("speed", 8f));
        Add<SphereCollider>(go, ("isTrigger", true), ("radius", 6f));
        Add<Light>(Obj("Luz", go.transform));
        Add<SphereCollider>(Obj("Focus", go.transform, "Focus"), ("isTrigger", true));
        var muerte = Prefab("MuerteHum");
        Add<ParticleSystem>(muerte);
        var hum = Add<Hum>(go, ("anim", Add<Animator>(go)), ("deathParticles", muerte));
        Set(hum, fields);
        return hum;
    }

    public static Hum Hum(string name, Vector3 position, params (string field, object value)[] fields) => Hum(Obj(name, position: position), fields);

    /// <summary>An energy orb (its core holds Energia) that an energia spawner moves into its area.</summary>
    public static GameObject OrbeEnergia(Vector3 position)
    {
        var orbe = Obj("Energia", position: position);
        var nucleo = Obj("Nucleo", Add<MeshRenderer>(Obj("Orbe", orbe.transform)).transform);
        Add<SphereCollider>(nucleo, ("isTrigger", true));
        Add<Energia>(nucleo, ("boostVFX", Add<VisualEffect>(nucleo)), ("rayosVFX", Add<VisualEffect>(orbe)));
        return orbe;
    }

    /// <summary>A gift bomb, hidden until the radar finds it.</summary>
    public static RegaloBomba Regalo(Vector3 position)
    {
        var g = Obj("Regalo", position: position);
        Add<MeshRenderer>(g);
        Add<AudioSource>(g);
        Add<Animator>(g);
        Add<BoxCollider>(g, ("isTrigger", true));
        return Add<RegaloBomba>(g);
    }

    /// <summary>A kublin spawner whose kublins (tagged Dodge) walk along +x, and a killer trigger further on.</summary>
    public static Spawner_kublin Kublins(Vector3 position, float killerX)
    {
        var kublin = Prefab("Kublin", "Dodge");
        Add<BoxCollider>(kublin);
        Add<Move_kublin>(kublin, ("min", 2f), ("max", 4f));
        Add<Random_Enemy_size>(kublin);
        var salida = Obj("Salida");
        salida.transform.rotation = Quaternion.LookRotation(Vector3.right);
        var killer = Obj("Killer", position: new Vector3(killerX, 0, position.z));
        Add<BoxCollider>(killer, ("isTrigger", true), ("size", new Vector3(2, 10, 40)));
        Add<destruir_kublin>(killer);
        return Add<Spawner_kublin>(Obj("Kublins", position: position), ("kublin", kublin), ("tiempoSpawn", 1f),
            ("spawnPoints", salida.transform), ("valorSpawn", new Vector3(5, 0, 5)));
    }

    /// <summary>The kublin who talks: touched with 10 memories it hides its conversation and plays the level's kublin timeline.</summary>
    public static Kublin KublinNPC(Vector3 position)
    {
        var npc = Obj("KublinNPC", position: position);
        Add<BoxCollider>(npc, ("isTrigger", true), ("size", new Vector3(2, 2, 2)));
        return Add<Kublin>(npc, ("desactivarConversacion", Obj("Conversacion", npc.transform)));
    }

    /// <summary>A shushu: an agent that runs from the player nearby and goes home otherwise.</summary>
    public static shushus Shushu(Vector3 position)
    {
        var s = Obj("Shushu", position: position);
        Add<NavMeshAgent>(s);
        return Add<shushus>(s);
    }

    /// <summary>A memory whose timeline a Hum or a Kublin plays and registers.</summary>
    public static activar_Timeline TimelineMemoria(string nombre)
    {
        var m = Obj("Memoria" + nombre);
        Add<PlayableDirector>(m, ("playOnAwake", false), ("playableAsset", new PlayableAsset { duration = 10 }));
        Add<MemoriaID>(m, ("NombreMemoria", nombre));
        return Add<activar_Timeline>(m);
    }

    static GameObject HintBox(string name, Vector3 position)
    {
        var g = Obj(name, position: position);
        Add<BoxCollider>(g, ("isTrigger", true), ("size", new Vector3(4, 4, 4)));
        return g;
    }

    /// <summary>A hint for the scene's TutoManager: two prompt sprites (tagged Tutorial) dismissed by the action.</summary>
    public static TutorialComponente Hint(string name, Vector3 position, AccionType accion, bool soloAstral = false)
    {
        var g = HintBox(name, position);
        return Add<TutorialComponente>(g, ("SpriteTutoTeclado", Obj(name + "Teclado", g.transform, "Tutorial")),
            ("SpriteTutoJoy", Obj(name + "Joy", g.transform, "Tutorial")), ("accionType", accion), ("soloAstral", soloAstral));
    }

    /// <summary>A hint that opens its keyboard or gamepad animator after a delay and goes once its button is used.</summary>
    public static Tutorial TutorialHint(string name, Vector3 position, string boton, float delay = 1)
    {
        var g = HintBox(name, position);
        return Add<Tutorial>(g, ("anim_teclado", Add<Animator>(Obj(name + "Teclado", g.transform))),
            ("anim_joy", Add<Animator>(Obj(name + "Joy", g.transform))), ("boton", boton), ("tiempoParaQueAparezcaLaAnimacion", delay));
    }

    /// <summary>A pickup (set ("Alas", true) or ("Simbolo", true)) that is replaced by particulas one second after it is taken.</summary>
    public static Items Item(Vector3 position, GameObject particulas, params (string field, object value)[] kind)
    {
        var g = Obj("Item", position: position);
        Add<BoxCollider>(g).isTrigger = true;
        Add<Animator>(g);
        var item = Add<Items>(g, ("particulas", particulas), ("tiempoParaDestruir", 1f));
        Set(item, kind);
        return item;
    }

    /// <summary>The first-person player standing at position; its head camera (with noise) looks along yaw.</summary>
    public static FirstPersonCam FirstPerson(Vector3 position, float yaw)
    {
        Ground();
        Cameras();
        var input = Obj("InputManager");
        var actions = new PlayerControls().asset;
        Add<PlayerInput>(input, ("actions", actions));
        Add<InputManager>(input, ("actions", actions));

        var p = Obj("Player", tag: "Player", position: position);
        p.layer = PlayerLayer;
        Add<CharacterController>(p, ("center", new Vector3(0, 1, 0)), ("height", 2f), ("radius", 0.5f));
        var head = Obj("FP Camera", p.transform, position: new Vector3(0, 1.7f, 0));
        head.transform.rotation = Quaternion.Euler(0, yaw, 0);
        var vcam = Add<CinemachineVirtualCamera>(head, ("m_Priority", 20));
        Add<CinemachineBasicMultiChannelPerlin>(Obj("Noise", head.transform));
        return Add<FirstPersonCam>(p, ("targetCamara", Obj("Target", p.transform).transform),
            ("groundCheck", Obj("GroundCheck", p.transform).transform), ("groundMask", (LayerMask)1), ("vcam", vcam));
    }

    /// <summary>A blue radar sphere: it sits at its smallest size until the player walks in, then opens and closes.</summary>
    public static Radar BlueRadar(Vector3 position, params (string field, object value)[] fields)
    {
        var r = Obj("RadarAzul", tag: "EsferaAzul", position: position);
        Add<SphereCollider>(r, ("isTrigger", true));
        Add<MeshRenderer>(r);
        var radar = Add<Radar>(r, ("azul", true), ("maxScanDistance", 20f), ("decal", Add<DecalProjector>(Obj("Decal", r.transform))));
        Set(radar, fields);
        return radar;
    }

    /// <summary>A cube the red radar can carry, with its prompt above it.</summary>
    public static Cubo Cube(float x, float z)
    {
        var g = Obj("Cubo", tag: "Cubo", position: new Vector3(x, 0.5f, z));
        Obj("UI", g.transform);
        Add<BoxCollider>(g); Add<SphereCollider>(g, ("radius", 0.4f)); Add<Rigidbody>(g); Add<Animator>(g);
        return Add<Cubo>(g, ("groundLayer", (LayerMask)(1 << 9)));
    }
}
