/*
 * Shows one card from a Cartas asset: its localized name and front image when the card's
 * PlayerPrefs key is 1, otherwise its back text and image. Start and ActualizarCartas apply the
 * same rule, so calling ActualizarCartas after a card is unlocked refreshes it. CartaMenu copies
 * the current card into a separate menu view.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;


public class CardDisplay : MonoBehaviour
{
    public Cartas cartas;
    
    public TextMeshProUGUI descripcion;
    public Image ImagenCarta;
    
    [SerializeField] private GameObject menuCarta;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt(cartas.nombreID) == 1)
        {
            descripcion.text = cartas.nameKey.GetLocalizedString();
            ImagenCarta.sprite = cartas.ImagenCarta;
        }
        else
        {
            descripcion.text = cartas.descripcionDorso;
            ImagenCarta.sprite = cartas.ImagenCartaDorso;
        }
    }

    public void ActualizarCartas()
    {
        if (PlayerPrefs.GetInt(cartas.nombreID) == 1)
        {
            descripcion.text = cartas.nameKey.GetLocalizedString();
            ImagenCarta.sprite = cartas.ImagenCarta;
        }
        else
        {
            descripcion.text = cartas.descripcionDorso;
            ImagenCarta.sprite = cartas.ImagenCartaDorso;
        }
    }

    public void SelectCard()
    {
        // Moves the card to the end of its parent, so it draws on top of its siblings.
        this.gameObject.GetComponent<RectTransform>().SetAsLastSibling();
    }

    public void CartaMenu()
    {
        var temporalCarta = menuCarta.GetComponent<CardDisplay>();
        temporalCarta.cartas = this.cartas;
        temporalCarta.descripcion.text = descripcion.text;
        // The sprite is copied into the menu's own ImagenCarta, so refreshing the menu leaves this
        // card's Image alone; the menu's Image sprite is set on the next line.
        temporalCarta.ImagenCarta.sprite = ImagenCarta.sprite;
        temporalCarta.GetComponent<Image>().sprite = ImagenCarta.sprite;
    }

    public void Click()
    {
        // Fires the button's listeners as if it had been clicked.
        this.GetComponent<Button>().onClick.Invoke();
    }
}
