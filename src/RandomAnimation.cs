/*
 * Starts an Animator advanced by a random 0 to 1 seconds, so copies of the same object play out of
 * step.
 */
using UnityEngine;

public class RandomAnimation : MonoBehaviour 
{
    [SerializeField] private bool animatorEnParent;

    private void Start()
    {
        if(!animatorEnParent)
        {
            // GetComponentInChildren also checks this object itself before its children.
            GetComponentInChildren<Animator>().Update(Random.value);
        }

        else
        {
            GetComponent<Animator>().Update(Random.value);
        }
    }
}
