using UnityEngine;

public class Cubo : MonoBehaviour
{
    public LayerMask groundLayer; // Capa del suelo
    [HideInInspector] public Transform UI; // Referencia al hijo del objeto
    public float heightAboveObject = 2f; // Altura a la que se moverá por encima del objeto
    private Vector3 posicionInicial;
    public bool activoInterruptor;
    public bool colisionando = false;
    private Animator anim;

    void Start()
    {
        UI = transform.GetChild(0);
        UI.gameObject.SetActive(false);
        posicionInicial = transform.position;
        anim = GetComponent<Animator>();
    }


    //Esta función devuelve el cubo a su posición inicial siempre y cuando se remueva de control del player
    public void DevolverPosicionCubo()
    {
        if (!activoInterruptor)
        {
            GetComponent<BoxCollider>().isTrigger = false;
            transform.position = posicionInicial;
        
            OcultarSpriteConEfecto(UI.gameObject);
        }
        
    }

    //Esot anula la vuelta a la posición del cubo, pues hay remoción de control, pero el cubo aún se queda en un interruptor
    public void AnularDevolverPosicion()
    {
        activoInterruptor = true;
    }


    void OnTriggerEnter(Collider other)
    {
        // Verifica si el objeto colisionado pertenece a la capa del suelo
        if (((1 << other.gameObject.layer) & groundLayer) != 0)
        {
            colisionando = true;
            

        }
    }

    void OnTriggerExit(Collider other)
    {
        if (((1 << other.gameObject.layer) & groundLayer) != 0)
        {
            colisionando = false;
            anim.SetBool("bloq", false);
        }
    }

    public void MostrarSpriteConEfecto(GameObject sprite)
    {
        Vector3 escalaDeseada = new Vector3(-0.1f, 0.1f, 0.1f);
        sprite.transform.localScale = Vector3.zero; // Empieza desde 0
        sprite.SetActive(true);

        LeanTween.scale(sprite, escalaDeseada, 0.5f)
                 .setEase(LeanTweenType.easeOutBack);
    }

    public void OcultarSpriteConEfecto(GameObject sprite)
    {
        LeanTween.scale(sprite, Vector3.zero, 0.5f)
                 .setEase(LeanTweenType.easeInBack)
                 .setOnComplete(() => sprite.SetActive(false));
    }

}
