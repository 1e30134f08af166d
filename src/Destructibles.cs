/*
 * Spawns deathParticles at the object's position and destroys the object. This happens on the
 * first frame destruir is true, or when a collider tagged esfera leaves the trigger while destruir
 * is true.
 */
using UnityEngine;

public class Destructibles : MonoBehaviour
{
    public GameObject deathParticles;
    public bool destruir;

    // Update is called once per frame
    private void Update()
    {

        if (destruir == true)
        {
            Destruir();
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "esfera")
        {
            if (destruir == true)
            {
                Destruir();

            }
        }
    }
    public void Destruir()
    {
        Instantiate(deathParticles, transform.position, Quaternion.identity);

        Destroy(gameObject);
    }

}
