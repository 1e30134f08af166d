using UnityEngine;
    /**
     * Este script se usa en los objetos que se deba mantener cuando se cambia de escena.
     * Por ejemplo, el ThirdPersonChar del player.
     * */

public class DontDestroy : MonoBehaviour
{
    void Awake() {
        DontDestroyOnLoad(transform.gameObject);
    }  
}
