/*
 * Once the player enters the trigger, moves the water object toward target each frame at velocidad
 * units per second and stops exactly on target. Nothing resets entro.
 */
using UnityEngine;

public class Nivel_Agua : MonoBehaviour
{
    [SerializeField]
    GameObject cuboDeAgua;
    [SerializeField]
    Transform target;
    bool entro;
    public float velocidad;
    private void Update()
    {
        if(entro)
        {
            cuboDeAgua.transform.position = Vector3.MoveTowards(cuboDeAgua.transform.position, target.position, velocidad * Time.deltaTime);
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            entro = true;
        }
    }

}
