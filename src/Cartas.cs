/*
 * Card asset holding the unlock key, localized name, back text, and front and back sprites.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "Nueva Carta", menuName = "Carta")]
public class Cartas : ScriptableObject
{
    public string nombreID;
    public LocalizedString nameKey;
    public string descripcionDorso;
    public Sprite ImagenCarta;
    public Sprite ImagenCartaDorso;
}
