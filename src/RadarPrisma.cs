/*
 * Reacts to colliders entering its trigger, checking only whether the entering one is tagged
 * Player.
 */
using UnityEngine;

public class RadarPrisma : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            
        }
        
    }
}
