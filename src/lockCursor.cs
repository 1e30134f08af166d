/*
 * Locks and hides the mouse cursor in Awake, as soon as this object loads.
 */
using UnityEngine;

public class lockCursor : MonoBehaviour
{
    // Start is called before the first frame update
    void Awake()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

    }

   
}
