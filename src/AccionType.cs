/*
 * The player actions a hint can wait for, read through InputManager.GetAccion.
 */
public enum AccionType
{
    Move,
    Jump,
    Accion,
    Back,
    Sprint
}
