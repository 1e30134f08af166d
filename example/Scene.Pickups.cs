// Pickups as the level prefabs hold them: a wing or symbol in a trigger box that leaves its particles.
using UnityEngine;

public static partial class Scene
{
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
}
