// What a scene holds for the Hums and the other creatures: prefab assets, an astral level,
// the Hum spawners of a prism, Hums and the memories their timelines play.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.VFX;

public static partial class Scene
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
}
