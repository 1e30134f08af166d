/*
 * Lights the moswigShine Animator bool whenever the player is in the astral state. It clears it
 * only once the player is grounded, so it stays lit while falling. Start also disables the sphere
 * collider and hides dialogoLimite.
 */
using UnityEngine;

public class Mochila : MonoBehaviour
{
    public GameObject dest;

    public bool mochi;

    private ThirdPersonChar Player;

    private SphereCollider col;
    public GameObject dialogoLimite;

    public Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        Player = FindObjectOfType<ThirdPersonChar>();
        col = GetComponent<SphereCollider>();
        col.enabled = false;
        dialogoLimite.SetActive(false);

        anim = GetComponent<Animator>();

    }

    // Update is called once per frame
    void Update()
    {

        if(Player.enAstral)
        {
            anim.SetBool("moswigShine", true);
        }
        else if(Player.isGrounded)
        {
            anim.SetBool("moswigShine",false);
        }
    }
}
