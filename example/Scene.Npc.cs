// An NPC as its prefab holds it, and the dialogue box its trigger looks up by tag.
using UnityEngine;

public static partial class Scene
{
    /// <summary>The dialogue box, made once per tag: a DialogueManager with its name and sentence texts, background,
    /// box Animator, the player's ControlDisable and a TextoTiembla left off. mochila makes it Moswig's.</summary>
    public static DialogueManager Dialogos(string tag = "DialogoNormal", bool mochila = false)
    {
        var found = GameObject.FindWithTag(tag);
        if (found != null) return found.GetComponent<DialogueManager>();
        var caja = Obj("Dialogo", Object.FindObjectOfType<Canvas>()?.transform, tag);
        var fondo = Obj("Fondo", caja.transform);
        Add<Animator>(fondo);
        fondo.SetActive(false);
        var dm = Add<DialogueManager>(caja, ("nameText", Text("Nombre", caja.transform)), ("dialogueText", Text("Oracion", caja.transform)),
            ("Fondo", fondo), ("CajaDialogo", Add<Animator>(caja)), ("control", Object.FindObjectOfType<ControlDisable>()), ("mochila", mochila));
        Add<TextoTiembla>(caja).enabled = false;
        return dm;
    }

    /// <summary>An NPC: a trigger box with the dialogue-signal Animator and a DialogueTrigger that finds the
    /// DialogoNormal box by its tag, saying the sentences under the name.</summary>
    public static DialogueTrigger Npc(Vector3 position, string nombre, params string[] oraciones)
    {
        Dialogos();
        var npc = Obj("NPC " + nombre, position: position);
        Add<BoxCollider>(npc, ("isTrigger", true), ("size", new Vector3(4, 4, 4)));
        Add<Animator>(npc);
        return Add<DialogueTrigger>(npc, ("dialogoNormal", true), ("dialogue", new Dialogue { nombre = nombre, oraciones = oraciones }));
    }
}
