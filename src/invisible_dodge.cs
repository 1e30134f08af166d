using UnityEngine;

public class invisible_dodge : MonoBehaviour
{
    public ThirdPersonChar Player;
    Animator anim;


   


    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            anim.SetBool("dodge_obj", false);
        }
    }

    

}
