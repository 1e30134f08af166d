/*
 * Destroys any object tagged "Dodge" that enters this trigger. The kublin field keeps only the
 * last one destroyed.
 */
using UnityEngine;

public class destruir_kublin : MonoBehaviour
{   
    

    private GameObject kublin;
    
        void OnTriggerEnter(Collider other){
        if (other.gameObject.tag == "Dodge"){
            kublin = other.gameObject;
            Destroy(kublin);
            
        }

     }

    

    
}
