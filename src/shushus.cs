/*
 * Keeps a NavMeshAgent away from the Player-tagged object. Within 20 units it moves away from the
 * player; otherwise it walks back to where it started.
 */
using UnityEngine;
using UnityEngine.AI;

public class shushus : MonoBehaviour
{
    private NavMeshAgent agent;
    private Vector3 origen;
    private bool salio;

    private Transform target;


    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        origen = transform.position;
        target = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
    }

    
    void Update()
    {

        if(Vector3.Distance(transform.position, target.position) < 20)
        {
            // Mirror point: with the agent at (0,0,0) and the player at (5,0,0), the destination
            // is (-5,0,0).
            Vector3 distancia = transform.position - target.position;
            Vector3 destino = transform.position + distancia ;
            agent.SetDestination(destino);

        }else
        {
            agent.SetDestination(origen);
        }


        
    }


}
