/*
 * While the player stays in the platform trigger, makes the player a child of the platform so they
 * ride along, and grows the box collider to 1.2 units on each axis. On exit it unparents the
 * player and restores the size saved in Start.
 */
using UnityEngine;

public class Plataforma : MonoBehaviour
{
    [SerializeField]
    BoxCollider boxCollider;
    Vector3 colliderSize;
    void Start()
    {
        colliderSize = boxCollider.size;
    }
    public void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player") 
        { 
             other.transform.parent = transform;
             boxCollider.size= new Vector3(1.2f,1.2f,1.2f);
        }
    }

   
    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.transform.parent = null;
            boxCollider.size = colliderSize;
        }
    }

}
