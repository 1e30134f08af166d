/*
 * Destroys its object at start once the PlayerPrefs key named by nombreSave holds 1;
 * GuardarNuevoID sets that flag for whatever key it is given.
 */
using UnityEngine;

public class GuardarID : MonoBehaviour
{
    [SerializeField]
    private string nombreSave;
    void Start()
    {
        if (PlayerPrefs.GetInt(nombreSave) == 1)
        {
            Destroy(gameObject);
        }
    }

    public void GuardarNuevoID(string nombreSave)
    {
        PlayerPrefs.SetInt(nombreSave, 1);

    }
}
