// Tutorial hints as the level prefabs hold them: a trigger box with its keyboard and gamepad prompts.
using UnityEngine;

public static partial class Scene
{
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
}
