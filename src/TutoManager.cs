/*
 * Shows one control hint at a time. Using LeanTween, it scales in or out the current
 * TutorialComponente's keyboard or gamepad sprite, chosen by InputManager's joystick flag. Awake
 * shrinks every Tutorial-tagged object to zero so all hints start hidden. While activo is set,
 * Update waits for the hint's action and then hides the hint.
 */
using UnityEngine;

public class TutoManager : MonoBehaviour
{
    public bool activo = false;
    public TutorialComponente tutorial;
    GameObject[] spritesEnlaEscena;
    bool abiertoConJoy; // whether AbrirTutorial scaled up the gamepad sprite

    void Awake()
    {
        // This runs in Awake so the hints are hidden before any Start or first frame.
        spritesEnlaEscena = GameObject.FindGameObjectsWithTag("Tutorial");

        foreach (GameObject g in spritesEnlaEscena)
        {
            g.GetComponent<Transform>().localScale = new Vector3(0, 0, 0);
        }
    }

    private void Start()
    {
        if(activo)
            AbrirTutorial();
    }
    void Update()
    {
        if (tutorial != null && activo)
        {
            InputTutorial();
        }

    }

    public void AbrirTutorial()
    {
        if (tutorial != null)
        {
            // The sprite is chosen when the hint opens and remembered, so closing shrinks the same
            // sprite even if the device changes meanwhile.
            abiertoConJoy = InputManager.Instance.joystickConectado;
            if (!abiertoConJoy)
            {
                LeanTween.scale(tutorial.SpriteTutoTeclado, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeInExpo);
            }
            else
            {
                LeanTween.scale(tutorial.SpriteTutoJoy, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeInExpo);
            }
            
            activo = true;
        }
        

    }

    public void CerrarTutorial()
    {
        if (tutorial != null)
        {
            if (!abiertoConJoy)
            {
                LeanTween.scale(tutorial.SpriteTutoTeclado, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeOutExpo);
            }
            else
            {
                LeanTween.scale(tutorial.SpriteTutoJoy, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeOutExpo);
            }

            
            activo = true;
        }


    }

    public void InputTutorial()
    {
        // GetAccion is checked with the hint's accionType every frame. On a match, the hint
        // shrinks over 0.5 s and activo turns off, so Update stops checking.
        if (InputManager.Instance.GetAccion(tutorial.accionType) && tutorial != null)
        {
            if (!abiertoConJoy)
            {
                LeanTween.scale(tutorial.SpriteTutoTeclado, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeOutExpo);
            }
            else
            {
                LeanTween.scale(tutorial.SpriteTutoJoy, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeOutExpo);
            }

            CerrarTutorial();
            activo = false;
        }
    }

    void Destruir()
    {
        Destroy(tutorial);
        tutorial = null;
        
    }


}
