/*
 * Registers itself with the scene's EsferaRadar. When the player touches it, it maxes the player's
 * rad_rojo timer and makes every Hum found at Start vulnerable, unless that Hum has noSeVulnera
 * set. It then disables its collider, plays its activation animation and sound, and destroys
 * itself after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class uvas : MonoBehaviour
{
    private List<GameObject> hums;
    private EsferaRadar esferaRadar;
    [SerializeField] private Animator anim;

    void Start()
    {
        esferaRadar = FindObjectOfType<EsferaRadar>();
        esferaRadar.uvas.Add(gameObject);
        // The Hum list is taken once in Start, so Hums created later are not affected; destroyed
        // ones are skipped by the null check.
        hums = new List<GameObject>(GameObject.FindGameObjectsWithTag("Hum"));
        anim = GetComponent<Animator>();
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            other.GetComponent<ThirdPersonChar>().rad_rojo.MaxearTiempo();
            foreach(GameObject h in hums)
            {
                if (h != null)
                {
                    Hum humComponent = h.GetComponent<Hum>();
                    if (humComponent != null && !humComponent.noSeVulnera)
                    {
                        humComponent.vulnerable = true;
                        humComponent.CambiarColorACyan();

                        if (humComponent.vulnerableAnim != null)
                        {
                            humComponent.vulnerableAnim.SetBool("vulnerable", true);
                        }
                    }
                    
                }                
            }

            StartCoroutine(ActivarUvas());

        }
    }

    IEnumerator ActivarUvas()
    {
        // Disabling the collider first stops a second entry during the one-second wait.
        GetComponent<SphereCollider>().enabled = false;
        anim.SetBool("activar", true);
        AudioManager.instance.Play("piramide");
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }
}
