// The astral pieces of a level, as its scene file holds them: the player's red radar (the scan sphere that
// opens in astral mode, with its cube grabber), the prism that opens it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.VFX;

public static partial class Scene
{
    /// <summary>The red radar, a child of the player: off until a prism opens it, it grows to its scan distance.</summary>
    public static EsferaRadar RedRadar(ThirdPersonChar player, float maxScan = 10, params (string field, object value)[] fields)
    {
        var r = Obj("EsferaRadar", player.transform, "Esfera", new Vector3(0, 1, 0));
        Add<Animator>(r);
        Add<SphereCollider>(r, ("isTrigger", true), ("enabled", false));
        Add<AgarrarCubos>(r);
        MeshRenderer Mesh(string n) => Add<MeshRenderer>(Obj(n, r.transform));
        DecalProjector Decal(string n) => Add<DecalProjector>(Obj(n, r.transform));
        var radar = Add<EsferaRadar>(r, ("rojo", true), ("Poder", true), ("maxScanDistance", maxScan), ("minScanDistance", 0f), ("esfera", r),
            ("sphere01", Mesh("Esfera01")), ("sphere02", Mesh("Esfera02")), ("sphereVfx", Add<VisualEffect>(Obj("EsferaVFX", r.transform))),
            ("decal", Decal("Decal")), ("decalUI", Decal("DecalUI")), ("uvas", new List<GameObject>()));
        Set(radar, fields);
        return radar;
    }

    /// <summary>A prism (astral recharge spot); the level's red radar is added to the player with the first one.</summary>
    public static recargaRojo Prism(Vector3 position, params (string field, object value)[] fields)
    {
        if (Object.FindObjectOfType<EsferaRadar>() == null) RedRadar(Object.FindObjectOfType<ThirdPersonChar>());
        var p = Obj("Prisma", position: position);
        Add<Animator>(p);
        Add<BoxCollider>(p, ("size", new Vector3(1, 3, 1)), ("enabled", false));
        Add<SphereCollider>(p, ("isTrigger", true), ("radius", 3f));
        var prism = Add<recargaRojo>(p, ("particulas", Obj("Particulas", p.transform)));
        Set(prism, fields);
        return prism;
    }
}
