/*
 * When an object tagged Player enters while its ThirdPersonChar reports enAstral, sets this
 * object's Animator "enter" bool, cached in Start.
 */
using UnityEngine;

public class Activar_invisible : MonoBehaviour
{
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = gameObject.GetComponent<Animator>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player" && other.GetComponent<ThirdPersonChar>().enAstral)
        {
            anim.SetBool("enter",true);
        }  
    }

   
}
