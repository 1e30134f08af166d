/*
 * Gives the object one random uniform scale between min and max when it starts.
 */
using UnityEngine;

public class Random_Enemy_size : MonoBehaviour
{
    [SerializeField] private float min = 0.3f;
    [SerializeField] private float max = 0.5f;
    private float scale;
    void Start()
    {
        scale = Random.Range(min, max);
        transform.localScale = new Vector3(scale, scale, scale);

    }
}
