/*
 * Arms when an object tagged EsferaAzul enters, playing spawn particles and sound, then reacts to
 * a player that is not in enAstral. In cube mode EventoCubo locks controls, waits one second,
 * hides the mesh and invokes the events. Otherwise, if the player's prisma is off, DarEnergia
 * calls HumRojo, invokes the events at once and restores control after one second. Both paths turn
 * off the BoxCollider first so they run once, and end by destroying the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EnergiaPrisma : MonoBehaviour
{
    private ParticleSystem particulas;
    [SerializeField] private ParticleSystem particulasEscaneado;
    [SerializeField] private ParticleSystem particulasSpawn;
    [SerializeField] private AudioSource sfx;
    [SerializeField] private AudioSource sfxSpawn;
    Animator animacion;
    [SerializeField] private bool cubo;
    [SerializeField] private UnityEvent eventos;
    
    /// <summary>
    /// Only an EsferaAzul entry sets this, so a player entering before that triggers nothing.
    /// </summary>
    bool activado  = false;
    void Start()
    {
        animacion = GetComponent<Animator>();
        particulas = GetComponent<ParticleSystem>();
        activado = false;

    }

    private void OnTriggerEnter(Collider other) //activar partículas antigravedad
    {
        
        if (activado && other.CompareTag("Player") && !other.GetComponent<ThirdPersonChar>().enAstral)
        {
            if (!cubo) //si no es evento de cubo
            {
                if (!other.GetComponent<ThirdPersonChar>().prisma)
                {
                    StartCoroutine(DarEnergia(other));
                }
            }
            else //sí es evento de cubo
            {
                StartCoroutine(EventoCubo(other));
            }
        }
        if (other.CompareTag("EsferaAzul"))
        {
            particulasSpawn.Play();
            particulasEscaneado.Play();
            sfxSpawn.Play();
            activado = true;
        }
       
    }
    /// <summary>
    /// Leaving EsferaAzul plays the "astral" animation and sfx; arming does not depend on this.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("EsferaAzul"))
        {
            animacion?.SetBool("astral", true);
            if(sfx!=null) sfx.Play();
        }
    }

    IEnumerator EventoCubo(Collider other)
    {
        if(particulas!=null) particulas.Play();

        if(animacion!=null) animacion.SetBool("astral", true);
        AudioManager.instance.Play("piramide"); //sonido prisma atravesado

        other.GetComponent<ControlDisable>().DesactivarControl();
        GetComponent<BoxCollider>().enabled = false;


        yield return new WaitForSeconds(1); //eventos empiezan luego de 1 segundo de la animación
        
        // Hiding the mesh before the events keeps the object invisible for its last half second.
        GetComponent<MeshRenderer>().enabled = false;
        eventos.Invoke();

        other.GetComponent<ControlDisable>().ActivarControl();
        yield return new WaitForSeconds(0.5f); //luego de 0.5 segundos del evento, destruye el objeto.
        Destroy(gameObject);
    }

    

    IEnumerator DarEnergia(Collider other)
    {
        if (particulas != null) particulas.Play();
        if (animacion != null) animacion.SetBool("astral", true);
        AudioManager.instance.Play("piramide"); //sonido prisma atravesado
        
        GetComponent<BoxCollider>().enabled = false;
        
        
        other.GetComponent<ThirdPersonChar>().HumRojo();
        other.GetComponent<ControlDisable>().DesactivarControl();
        // Unlike EventoCubo, the events fire before the one-second wait.
        if (eventos != null) eventos.Invoke();
        yield return new WaitForSeconds(1);
        other.GetComponent<ControlDisable>().ActivarControl();
        Destroy(gameObject);
    }

    
}
