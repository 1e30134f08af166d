/*
 * Sets or clears the escaneado bool on the assigned Animator through Ping and Ping_off.
 */
using UnityEngine;

public class Scannable : MonoBehaviour
{
    public Animator anim;
    public void Ping()
    {
        anim.SetBool("escaneado", true);
    }
    public void Ping_off()
    {
        anim.SetBool("escaneado", false);
    }
}
