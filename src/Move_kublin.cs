/*
 * Moves the object forward each frame at a speed chosen once at random between min and max, scaled
 * by frame time.
 */
using UnityEngine;

public class Move_kublin : MonoBehaviour
{
    public float min;
    public float max;
    float velocidad;


    void Start()
    {
        
        velocidad = Random.Range(min, max);

    }

    
    void Update()
    {

        transform.position +=  transform.forward * velocidad * Time.deltaTime;
    }
}
