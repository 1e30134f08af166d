/*
 * After an initial delay, and then every tiempoSpawn seconds, spawns a kublin at a random spot
 * around this object using spawnPoints' rotation.
 */
using UnityEngine;

public class Spawner_kublin : MonoBehaviour
{
    public GameObject kublin;
    public float tiempoSpawn = 3f;
    public Transform spawnPoints;
    public Vector3 valorSpawn;



   void Start()
    {
        InvokeRepeating("Spawn", tiempoSpawn, tiempoSpawn);
    }
    
     void Spawn(){
        
        // Offsets run along world axes at a fixed height of 1. With valorSpawn (5,0,3) and the
        // spawner at (10,0,0), x falls in 5..15 and z in -3..3.
        Vector3 randomPosition = new Vector3(Random.Range(-valorSpawn.x, valorSpawn.x), 1f, Random.Range(-valorSpawn.z, valorSpawn.z));
        Instantiate(kublin, randomPosition + transform.TransformPoint(0,0,0), spawnPoints.rotation); 


    }

   

}
