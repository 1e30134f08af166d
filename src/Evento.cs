/*
 * Invokes an inspector-set UnityEvent each time an object tagged "Player" enters the trigger, and
 * offers a delayed self-destroy that such an event can call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Evento : MonoBehaviour
{
    [SerializeField]
    UnityEvent evento;

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            print("entrando al evento");
            evento.Invoke();
        }
    }


    /// <summary>
    /// Destroys this object after the given number of seconds, using a coroutine on this component.
    /// </summary>
    public void DestruirConTiempo(float tiempoParaDestruir)
    {
        StartCoroutine(Destruir(tiempoParaDestruir));
    }
    IEnumerator Destruir(float tiempoParaDestruir)
	{
        yield return new WaitForSeconds(tiempoParaDestruir);
        Destroy(gameObject);
	}
}
