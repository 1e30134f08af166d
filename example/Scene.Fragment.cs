// The memory fragment prefab: a trigger tagged Fragmento with its spinning mesh and its effects.
using UnityEngine;
using UnityEngine.VFX;

public static partial class Scene
{
    /// <summary>A memory fragment with its saved id, as the scene holds it.</summary>
    public static FragmentoMemoria Fragment(Vector3 position, string id)
    {
        var f = Obj("FragmentoMemoria", tag: "Fragmento", position: position);
        Add<SphereCollider>(f, ("isTrigger", true), ("radius", 1f));
        var mesh = Obj("Mesh", f.transform);
        Add<MeshRenderer>(mesh);
        return Add<FragmentoMemoria>(f, ("mesh", mesh), ("fragmentoID", id),
            ("vfxExplosion", Add<VisualEffect>(Obj("Explosion", f.transform))), ("vfxFragmento", Add<VisualEffect>(Obj("Brillo", f.transform))));
    }
}
