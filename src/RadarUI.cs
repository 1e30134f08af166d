/*
 * Drives a radar slider UI: OnEnable scales it up to full size and OnDisable shrinks it to zero
 * with a bounce through LeanTween. SetMaxScanDistance and SetScanDistance move the slider, and
 * when UIDescanso is set, Update recolors the fill from the player's stamina each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadarUI : MonoBehaviour
{
    public Image fill;
    public Gradient gradient;
    public Slider slider;

    public GameObject flecha;

    private ThirdPersonChar player;

    /// <summary>
    /// Keeps CerrarUI from running twice in a row; AbrirUI clears it again.
    /// </summary>
    private bool controlCerrarUI;
    private bool controlAbrirUI;

    [SerializeField] private Color colorNaranja;

    [SerializeField] private bool UIDescanso;

    private void Start() 
    {
        player = FindObjectOfType<ThirdPersonChar>();    
    }

    private void OnEnable()
    {
        AbrirUI();
    }

    private void OnDisable()
    {
        CerrarUIConBrillo();

    }

    private void Update() 
    {
        if(UIDescanso)
        {
            ControlarColorUI();
        }
        
    }

    private void ControlarColorUI()
    {
        // With no wings collected the fill only ever turns orange here, once the stamina minimum
        // has been reached.
        if(player.cantidadAlasRecolectadas == 0)
        {
            if(player.staminaLlegoMin)
            {
                fill.color = colorNaranja;
            }
        }

        else
        {
            if(player.staminaActual >= player.maxStamina)
            {
                fill.color = Color.white;
            }

            // Example: stamina 0.5 turns the fill orange, and it stays orange until stamina is
            // back at maxStamina.
            if(player.staminaActual <= 1)
            {
                fill.color = colorNaranja;
            }
        }
    }

    public void SetMaxScanDistance(float ScanDistance)
    {
        // Setting both values makes the bar start full at the new maximum.
        slider.maxValue = ScanDistance;
        slider.value = ScanDistance;
    }

    public void SetScanDistance(float ScanDistance)
    {
        slider.value = ScanDistance;
    }

    public void CerrarUIConBrillo()
    {
        if(this.GetComponent<RectTransform>() != null)
        {
            LeanTween.scale(this.GetComponent<RectTransform>(), new Vector3(0, 0,0), 0.5f).setEase(LeanTweenType.easeOutBounce);
        }
    }

    public void AbrirUI()
    {
        fill.enabled = true;
        controlCerrarUI = false;
        if(this.GetComponent<RectTransform>() != null)
        {
            LeanTween.scale(this.GetComponent<RectTransform>(), new Vector3(1, 1,1), 0.3f);
        }
        
    }

    public void CerrarUI()
    {
        if(!controlCerrarUI)
        {
            this.GetComponent<Slider>();
            fill.enabled = false;
            controlAbrirUI = false;
            controlCerrarUI = true;
        }
        
    }

    public void BajarRadar()
    {
        // Relative move, so each call lowers the radar another 180 units: y = 20 becomes -160,
        // then -340.
        this.GetComponent<RectTransform>().localPosition = new Vector3(this.GetComponent<RectTransform>().localPosition.x, this.GetComponent<RectTransform>().localPosition.y - 180, this.GetComponent<RectTransform>().localPosition.z);
    }

    public void SubirRadar()
    {
        // Absolute position, so one call undoes any number of BajarRadar calls.
        this.GetComponent<RectTransform>().localPosition = new Vector3(0, -0.6f, 0);
    }
}
