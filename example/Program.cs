// The start: plays the host's part. It builds one small level from the game's classes, as its scene file
// would, loads it, and runs frames under the input a player would give, printing what the game does.
using System;
using UnityEngine;

public static class Program
{
    static ThirdPersonChar player;

    static void Say(string step) => Console.WriteLine($"[{Time.time,5:F1} s] {step}");

    static void Walk(float x, float z, float seconds)
    {
        Host.SetValue("Movement", new Vector2(x, z));
        Host.Run(seconds);
        Host.SetValue("Movement", Vector2.zero);
    }

    static void Tap(string action)
    {
        Host.Press(action);
        Host.Frame();
        Host.Release(action);
        Host.Frame();
    }

    public static int Main()
    {
        Host.Reset();
        Host.AddScene("Menu");
        Host.AddScene("Nivel 1", () =>
        {
            player = Scene.Level("radar", "prisma", "anillo", "char", "button01", "buttonSfx", "alasbell", "explosionEsferaSFX");
            Scene.Fragment(new Vector3(0, 1, 8), "Fragmento01");
            Scene.Prism(new Vector3(0, 0, 20));
            Scene.Npc(new Vector3(-12, 0, 0), "Kou", "Hola, viajera.", "El radar rojo se cierra con el tiempo.");
        });
        Host.LoadScene(1);
        Say($"level '{UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}' loaded, player at {player.transform.position}");

        Walk(0, 1, 0.8f);
        Say($"walked onto the fragment: CantidadFragmentosTotal = {PlayerPrefs.GetInt("CantidadFragmentosTotal")}, " +
            $"level count = {PlayerPrefs.GetInt("CantidadFragmentosNivel1")}, collected = {PlayerPrefs.GetInt("FragmentoRecolectadoFragmento01")}");

        Walk(0, 1, 0.9f);
        Host.Run(0.5f);
        Say($"in the prism: enAstral = {player.enAstral}, red radar scan = {player.rad_rojo?.ScanDistance:F1}");

        Walk(0, -1, 0.8f);
        for (int i = 0; i < 20 && player.enAstral; i++)
        {
            Host.Run(1f);
            Say($"outside the prism: red radar time = {(player.rad_rojo ? Scene.Get<float>(player.rad_rojo, "tiempoScan") : 0):F1}, scan = {(player.rad_rojo ? player.rad_rojo.ScanDistance.ToString("F1") : "closed")}, enAstral = {player.enAstral}");
        }
        Host.Run(3f);
        Say($"left astral mode, back at the last torii {player.transform.position}");

        Walk(-1, 0, 1f);
        var dialogo = UnityEngine.Object.FindObjectOfType<DialogueManager>();
        Tap("Accion");
        Host.Run(0.3f);
        Say($"talking to Kou: name '{dialogo.nameText.text}', typing '{dialogo.dialogueText.text}', can walk = {player.puedeCaminar}");
        Host.Run(3f);
        Say($"sentence typed: '{dialogo.dialogueText.text}'");
        Tap("Accion");
        Host.Run(4f);
        Say($"next sentence: '{dialogo.dialogueText.text}'");
        Tap("Accion");
        Host.Run(0.5f);
        Say($"dialogue over, can walk = {player.puedeCaminar}");

        Tap("Pausa");
        Host.Run(0.3f);
        Say($"paused: Time.timeScale = {Time.timeScale}");
        UnityEngine.Object.FindObjectOfType<Pausa>().Save();
        Host.Run(1.1f);
        Say($"saved: levelInt = {PlayerPrefs.GetInt("levelInt")}");

        foreach (var e in Host.Errors) Console.WriteLine(e);
        return Host.Errors.Count == 0 ? 0 : 1;
    }
}
