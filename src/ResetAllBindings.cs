/*
 * Removes every binding override from each action map in the assigned asset, so all actions use
 * the asset's own bindings again.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class ResetAllBindings : MonoBehaviour
{
    [SerializeField] InputActionAsset inputActions;
    public void ResetBindings()
    {
        foreach (var inputMap in inputActions.actionMaps)
        {
            inputMap.RemoveAllBindingOverrides();
        }
    }
}
