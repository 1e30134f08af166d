/*
 * Lets the player, while in astral mode, pick up a cube inside this object's trigger, hold it
 * floating ahead along the camera's heading, and throw it with a charged impulse. Cubes that enter
 * go into cubosEnRango, and the oldest becomes cuboActual. Update runs TomarCubo and then
 * DispararCubo every frame. A grab completes on release of the action button, and a throw needs a
 * new press and release. DevolverCollider and SacarDelAstral hand the cube back to physics, and
 * the in-range prompt is shown and hidden through Cubo's sprite methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;

public class AgarrarCubos : MonoBehaviour
{
    /// <summary>
    /// True from the press that starts charging a throw until the release that fires it, so
    /// repeated press reports cannot reset timePressed.
    /// </summary>
    private bool estaPresionando = false;
    /// <summary>
    /// Holds Time.time at the start of the charge, and the throw force comes from how long ago this
    /// was.
    /// </summary>
    private float timePressed = 0f;

    /// <summary>
    /// Lists the cubes inside the trigger without duplicates, in entry order, and index 0 becomes
    /// the next cuboActual.
    /// </summary>
    private List<GameObject> cubosEnRango = new List<GameObject>();
    private ThirdPersonChar player;
    [SerializeField]
    private GameObject cuboActual;

    /// <summary>
    /// Holds only the most recently started ActivarUI coroutine, so the StopCoroutine calls cancel
    /// just that one.
    /// </summary>
    private Coroutine activarUI;

    void Start()
    {
        player = FindObjectOfType<ThirdPersonChar>();
    }

    private void Update()
    {
        // Si la lista está vacía, no hay cubo actual
        if (cubosEnRango.Count == 0)
        {
            cuboActual = null;
            return;
        }
        // Si no hay cubo actual y la lista tiene cubos, establecer el primer cubo como actual
        if (cuboActual == null && cubosEnRango.Count > 0)
        {
            // A current cube stays selected until it is cleared, and only then does the oldest
            // cube in range take over.
            cuboActual = cubosEnRango[0];
        }


        // No grabbing or throwing happens while Atacar reports a focused target or movement, but
        // the selection above still updates.
        if (player.GetComponent<Atacar>().targetFocused || player.GetComponent<Atacar>().isMoving)
            return;
        if (player.enAstral)
        {
            // Tomar y disparar los cubos de uno en uno
            if (cuboActual != null)
            {
                // The order matters here: on the release that completes a grab, TomarCubo sets
                // tieneCubo, but DispararCubo then finds estaPresionando false, so that same
                // release never throws.
                TomarCubo();
                DispararCubo();
                if (player.tieneCubo)
                {
                    // The cube is placed again every frame while held, so it follows both this
                    // object and the camera's heading.
                    OrientarHaciaCamara();
                }
            }
        }
            
    }

    void OrientarHaciaCamara()
    {
        // Obtener la dirección hacia donde apunta la cámara
        Vector3 direccionCamara = Camera.main.transform.forward;

        // Mantener la orientación solo en el plano horizontal (sin inclinar hacia arriba o abajo)
        direccionCamara.y = 0f; // Solo usamos las componentes horizontales

        // Crear la rotación basada en la dirección hacia la cámara
        Quaternion rotacionHaciaCamara = Quaternion.LookRotation(direccionCamara);

        // Aplicar la rotación a la esfera
        cuboActual.transform.rotation = rotacionHaciaCamara;

        // Ajustar la posición de la esfera para que flote por encima del personaje
        float alturaFlotacion = 6f; // Adjust this value as needed
        // For example, a camera forward of (0, -0.5, 0.87) flattens to (0, 0, 0.87) and normalises
        // to (0, 0, 1), so with the lift below the cube sits 6 units ahead of this object and 6
        // above it.
        Vector3 posicionFlotacion = transform.position + direccionCamara.normalized * alturaFlotacion;
        cuboActual.transform.position = posicionFlotacion + new Vector3(0f, 6f, 0f); // Elevar la esfera por encima del personaje
    }


    /// <summary>
    /// Works on the current cube while nothing is held, in three input phases. The PlayerAccion
    /// check plays the pick-up sound and clears the 'bloq' animator flag. The pressed check
    /// attaches the cube to the player and starts its effect. The release check marks the cube as
    /// held.
    /// </summary>
    void TomarCubo()
    {
        // Play sound 
        if (InputManager.instance.PlayerAccion() && !player.tieneCubo && cuboActual != null)
        {
            AudioManager.instance.Play("take");
            cuboActual.GetComponent<Animator>().SetBool("bloq", false);
        }

        if (InputManager.instance.PlayerAccionPressed() && !player.tieneCubo && cuboActual != null)
        {

            OrientarHaciaCamara();

            if (activarUI != null)
            {
                StopCoroutine(activarUI);
            }

            cuboActual.GetComponent<Cubo>().OcultarSpriteConEfecto(cuboActual.GetComponent<Cubo>().UI.gameObject);
            // Parenting, a trigger box collider, a disabled sphere collider and no gravity let the
            // cube ride along without falling or pushing things, and DevolverCollider undoes each
            // of these.
            cuboActual.transform.SetParent(player.transform);
            cuboActual.GetComponent<BoxCollider>().isTrigger = true;
            cuboActual.GetComponent<SphereCollider>().enabled = false;
            cuboActual.GetComponent<Cubo>().colisionando = false;
            if (cuboActual.GetComponent<VisualEffect>() != null) { cuboActual.GetComponent<VisualEffect>().Play(); }
            cuboActual.GetComponent<Rigidbody>().useGravity = false;
            if (cuboActual.GetComponent<VisualEffect>() != null) { cuboActual.GetComponent<VisualEffect>().SetFloat("Cantidad", 5); }
            player.cuboActual = cuboActual.GetComponent<Cubo>();

        }

        if (InputManager.instance.PlayerAccionReleased() && !player.tieneCubo && cuboActual != null)
        {
            // Holding begins only on release, which stops the grabbing press from also starting a
            // charge, since DispararCubo requires tieneCubo.
            player.tieneCubo = true;
        }
    }

    void DispararCubo()
    {
        // While Cubo reports a collision, charging and throwing are skipped entirely and a held
        // cube gets the 'bloq' flag.
        if (cuboActual.GetComponent<Cubo>().colisionando)
        {
            if (player.tieneCubo)
            {
                cuboActual.GetComponent<Animator>().SetBool("bloq", true);
            }
            return;
        }
        if (InputManager.instance.PlayerAccionPressed() && player.tieneCubo && !estaPresionando)
        {
            estaPresionando = true;
            timePressed = Time.time; // Start timing
            if (cuboActual.GetComponent<VisualEffect>() != null)
            {
                // Ramps the effect's Cantidad from 5 to 100 over one second as feedback while
                // charging.
                StartCoroutine(TransicionParticulas(5, 100f, 1f)); // Timpo de transicion
                cuboActual.GetComponent<VisualEffect>().SetFloat("Radio", 0.3f);
                cuboActual.GetComponent<VisualEffect>().SetFloat("Vida", 0.05f);
            }

        }

        if (InputManager.instance.PlayerAccionReleased() && player.tieneCubo && estaPresionando)
        {

            estaPresionando = false;
            AudioManager.instance.Play("take");
            // Force grows by 30 for each second held and is clamped to 10–20. A 0.2 s hold gives
            // 6, raised to 10; a 0.5 s hold gives 15; any hold from 2/3 s on gives 20.
            float force = Mathf.Clamp((Time.time - timePressed) * 30, 10, 20); // Calcula la fuerza basada en el tiempo
            print("ESTA FUERZA " + force);
            if (Camera.main != null)
            {
                Vector3 direccionCamara = Camera.main.transform.forward; // Obtiene la dirección de la cámara

                // The impulse follows the full camera forward, vertical part included, and
                // DevolverCollider restores gravity in this same frame.
                cuboActual.GetComponent<Rigidbody>().AddForce(direccionCamara * force, ForceMode.Impulse);
            }

            // Soltar el cubo y devolverle sus colliders
            StartCoroutine(DevolverCollider());
        }
    }

    private IEnumerator TransicionParticulas(float startWeight, float endWeight, float duration)
    {
        float elapsedTime = 0f;
        VisualEffect visualEffect = cuboActual.GetComponent<VisualEffect>();
        while (elapsedTime < duration)
        {
            // Comprobar si el componente visualEffect sigue activo
            if (cuboActual == null || visualEffect == null || cuboActual.GetComponent<VisualEffect>() != visualEffect)
            {
                yield break; // Salir de la coroutina si el componente ha sido destruido o el cubo ya no es el actual
            }
            if (cuboActual.GetComponent<VisualEffect>() != null)
            {
                // For example, going from 5 to 100 over 1 s gives 52.5 after half a second, and
                // the write after the loop lands exactly on endWeight.
                cuboActual.GetComponent<VisualEffect>().SetFloat("Cantidad", Mathf.Lerp(startWeight, endWeight, elapsedTime / duration));
            }
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Comprobar una última vez antes de finalizar
        if (cuboActual == null || visualEffect == null || cuboActual.GetComponent<VisualEffect>() != visualEffect)
        {
            yield break; // Salir de la coroutina si el componente ha sido destruido o el cubo ya no es el actual
        }
        cuboActual.GetComponent<VisualEffect>().SetFloat("Cantidad", endWeight);
    }

    /// <summary>
    /// Returns the current cube to physics by clearing the player's holding state, undoing each
    /// grab change and resetting the effect to idle values. It also removes the cube from the list
    /// and makes the oldest remaining cube current. Everything before the yield runs at once inside
    /// StartCoroutine.
    /// </summary>
    public IEnumerator DevolverCollider()
    {
        player.tieneCubo = false;
        player.cuboActual = null;
        if (cuboActual != null)
        {
            cuboActual.GetComponent<Animator>().SetBool("bloq", false);
            if (activarUI != null)
            {
                StopCoroutine(activarUI);
            }

            cuboActual.GetComponent<Cubo>().OcultarSpriteConEfecto(cuboActual.GetComponent<Cubo>().UI.gameObject);
            cuboActual.transform.SetParent(null);
            cuboActual.GetComponent<BoxCollider>().isTrigger = false;
            cuboActual.GetComponent<SphereCollider>().enabled = true;
            cuboActual.GetComponent<Rigidbody>().useGravity = true;
            // Once removed, the cube is not selected again until it re-enters the trigger.
            cubosEnRango.Remove(cuboActual); // Remover el cubo de la lista
            if (cuboActual.GetComponent<VisualEffect>() != null)
            {
                cuboActual.GetComponent<VisualEffect>().SetFloat("Cantidad", 5);
                cuboActual.GetComponent<VisualEffect>().SetFloat("Radio", 0.1f); // O cualquier otro valor que sea adecuado
                cuboActual.GetComponent<VisualEffect>().SetFloat("Vida", 0.5f);
                cuboActual.GetComponent<VisualEffect>().Stop();
            }
            cuboActual = null; // Limpiar el cubo actual
        }
        // Seleccionar el siguiente cubo si hay más en la lista
        if (cubosEnRango.Count > 0)
        {
            cuboActual = cubosEnRango[0];
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Clears the holding flags at once but waits 0.3 s before detaching the cube. It then empties
    /// cubosEnRango, so Update keeps no current cube until new cubes enter.
    /// </summary>
    public IEnumerator SacarDelAstral()
    {
        estaPresionando = false;
        player.tieneCubo = false;
        player.cuboActual = null;
        yield return new WaitForSeconds(0.3f);
        if (cuboActual != null)
        {
            cuboActual.transform.SetParent(null);
            cuboActual.GetComponent<BoxCollider>().isTrigger = false;
            cuboActual.GetComponent<SphereCollider>().enabled = true;
            cuboActual.GetComponent<Rigidbody>().useGravity = true;
            cubosEnRango.Remove(cuboActual); // Remover el cubo de la lista
            if (cuboActual.GetComponent<VisualEffect>() != null)
            {
                cuboActual.GetComponent<VisualEffect>().SetFloat("Cantidad", 5);
                cuboActual.GetComponent<VisualEffect>().SetFloat("Radio", 0.1f); // O cualquier otro valor que sea adecuado
                cuboActual.GetComponent<VisualEffect>().SetFloat("Vida", 0.5f);
                cuboActual.GetComponent<VisualEffect>().Stop();
            }
            cuboActual = null; // Limpiar el cubo actual
        }
        cubosEnRango.Clear(); // Limpiar la lista después de procesar
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Cubo"))
        {
            // This check lists a cube entering twice only once, while the prompt coroutine
            // restarts on every entry.
            if (!cubosEnRango.Contains(other.gameObject))
            {
                cubosEnRango.Add(other.gameObject);
            }

            activarUI = StartCoroutine(ActivarUI());
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // The cube in the player's hands stays listed and current until it is thrown or dropped.
        if (other.CompareTag("Cubo") && (cuboActual != other.gameObject || player.cuboActual == null))
        {
            cubosEnRango.Remove(other.gameObject);

            if (cuboActual == other.gameObject)
            {
                if (activarUI != null)
                {
                    StopCoroutine(activarUI);
                }
                cuboActual.GetComponent<Cubo>().OcultarSpriteConEfecto(cuboActual.GetComponent<Cubo>().UI.gameObject);
                cuboActual = null;
            }
        }
    }

    private IEnumerator ActivarUI()
    {
        // After 0.3 s the prompt is placed heightAboveObject above whichever cube is current at
        // that moment and then shown; if no cube is current or one is held, nothing is shown.
        yield return new WaitForSeconds(0.3f);

        if (cuboActual != null && player.cuboActual == null)
        {
            Vector3 posicionobj = cuboActual.transform.position;
            posicionobj.y += cuboActual.GetComponent<Cubo>().heightAboveObject;
            cuboActual.GetComponent<Cubo>().UI.position = posicionobj;
            cuboActual.GetComponent<Cubo>().MostrarSpriteConEfecto(cuboActual.GetComponent<Cubo>().UI.gameObject);
        }
        else
        {
            yield break;
        }
    }

    /// <summary>
    /// Hides the prompt on every cube in range, not only on the current one.
    /// </summary>
    public void OcultarUIListaCubos()
    {
        foreach (var obj in cubosEnRango)
        {
            obj.GetComponent<Cubo>().OcultarSpriteConEfecto(obj.GetComponent<Cubo>().UI.gameObject);
        }
    }
}
