/*
 * The game's input actions, as Unity generates them from the input-actions asset: one map, Player,
 * with the actions the scripts read by name. The asset is what a scene gives to PlayerInput.actions.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerControls
{
    public InputActionAsset asset { get; }

    public PlayerControls()
    {
        asset = ScriptableObject.CreateInstance<InputActionAsset>();
        asset.name = "PlayerControls";
        var player = new InputActionMap("Player");
        player.AddAction("Movement", "<Gamepad>/leftStick");
        player.AddAction("Look", "<Gamepad>/rightStick");
        player.AddAction("Correr", "<Keyboard>/leftShift");
        player.AddAction("Accion", "<Keyboard>/e");
        player.AddAction("Click", "<Mouse>/leftButton");
        player.AddAction("Pausa", "<Keyboard>/escape");
        player.AddAction("Salto", "<Keyboard>/space");
        player.AddAction("Cancel", "<Gamepad>/buttonEast");
        player.AddAction("LB", "<Gamepad>/leftShoulder");
        player.AddAction("RB", "<Gamepad>/rightShoulder");
        asset.AddActionMap(player);
    }

    public void Enable()
    {
        asset.Enable();
    }

    public void Disable()
    {
        asset.Disable();
    }
}
