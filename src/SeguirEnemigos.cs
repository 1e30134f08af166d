/*
 * Keeps a UI element over an enemy on screen. LateUpdate runs after the enemy has moved, and
 * converts the enemy's position through the main camera's viewport, onto the screen of the canvas
 * camera, and into the plane of the element's parent. The element then eases toward that point.
 */
using UnityEngine;

public class SeguirEnemigos : MonoBehaviour
{
    public Transform enemyToFollow; // Referencia al objeto del enemigo que quieres seguir
    private Camera mainCamera;      // Referencia a la cámara principal
    public Canvas canvas;           // Referencia al Canvas en el que se encuentran los elementos UI
    [SerializeField] private float followSpeed;

    void Start()
    {
        mainCamera = Camera.main; // Obtiene la cámara principal
    }

    void LateUpdate()
    {
        if (enemyToFollow != null && mainCamera != null)
        {
            // Convierte la posición del enemigo de coordenadas del mundo a coordenadas de pantalla
            RectTransform myRect = GetComponent<RectTransform>();
            RectTransform cRect = (RectTransform)myRect.parent;
            // Going through viewport space lets the main camera and the canvas camera differ in
            // resolution or rect.
            Vector3 viewportPosition = mainCamera.WorldToViewportPoint(enemyToFollow.transform.position);
            Vector3 screenPosition = canvas.worldCamera.ViewportToScreenPoint(viewportPosition);

            // Convierte la posición del enemigo a las coordenadas del canvas
            RectTransformUtility.ScreenPointToWorldPointInRectangle(cRect, screenPosition, canvas.worldCamera, out Vector3 canvasPosition);

            // Actualiza la posición del UI Image o Text para seguir al enemigo
            myRect.position = Vector3.Lerp(myRect.position, canvasPosition, followSpeed * Time.deltaTime);
        }
    }
}
