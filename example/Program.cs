using System;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Host.Reset();
        ThirdPersonChar player = null;
        Host.Build(() => player = Scene.Level("radar", "prism", "anillo", "char", "button01", "alasbell"));
        Host.SetValue("Movement", new Vector2(0, 1));
        Host.Run(1f);
        Console.WriteLine($"walked to {player.transform.position}, grounded {player.isGrounded}");
        foreach (var e in Host.Errors) Console.WriteLine(e);
        return Host.Errors.Count == 0 ? 0 : 1;
    }
}
