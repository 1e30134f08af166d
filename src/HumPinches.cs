using UnityEngine;

public class HumPinches : MonoBehaviour
{
    //Esto es para el comportamiento de los pinches versión segunda pequeña parte
    public int cantidad = 4; // Cantidad de pinches
    public float radio = 2f; // Distancia desde el centro
    public float tiempoEntreAtaques = 2f; // Intervalo de tiempo entre cambios
    public float distanciaExpansion = 1f; // Cuánto se expanden los pinches
    public float velocidadRotacion = 50f; // Velocidad de rotación en torno al boss
    public float tiempoExpansion = 0.5f; //Tiempo que tardan los pinches en expandirse
    public float tiempoExpandido = 1f; //Tiempo de la fase de retorno de los pinches

    public GameObject prefabPinches; //Prefab de los pinches del boss
    private GameObject[] pinches; // Lista de pinches
    private float tiempoActual = 0f; // Contador de tiempo
    private bool expandiendo = false; // Estado de expansión
    
    [SerializeField]private float alturaPinches = 0.5f; // Ajusta la altura de los pinches
    
    private bool esperandoExpansión = false;
    private float timerExpansión = 0f;
    private float timerExpandido = 0f;
    
    private Transform pivot;

    void Start()
    {
        pinches = new GameObject[cantidad];

        pivot = new GameObject("Pivot").transform; //Crea un pivot
        pivot.position = new Vector3(transform.position.x, transform.position.y + alturaPinches, transform.position.z); //Coloca el pivot al nivel del objeto pero con más altura en el eje Y
        pivot.SetParent(transform); //El pivot sigue la rotación del objeto


        //Este comportamiento hace que los pinches rodeen al boss
        //En esta parte los pinches se instancian hijos del pivot
        for (int i = 0; i < cantidad; i++)
        {
            
            GameObject pinch = Instantiate(prefabPinches, pivot.TransformPoint(PosicionPinch(i)), Quaternion.identity);

            pinch.transform.SetParent(pivot); // Se hace hijo del pivot para que rote con él
            pinches[i] = pinch;
        }
    }

    void Update()
    {
        
        // Controlar el cambio de modo de expansión o retorno
        tiempoActual += Time.deltaTime;
        if (tiempoActual >= tiempoEntreAtaques)
        {
            tiempoActual = 0f;
            expandiendo = !expandiendo; // Cambia entre expandir y retornar
            esperandoExpansión = expandiendo;
            timerExpansión = tiempoExpansion;
            timerExpandido = tiempoExpandido;
        }

        // Controlar los movimientos de los pinches
        for (int i = 0; i < pinches.Length; i++)
        {
            if (expandiendo && timerExpansión > 0f)
            {
                // Expande los pinches hacia afuera
                pinches[i].transform.localPosition = Vector3.MoveTowards(pinches[i].transform.localPosition,
                    PosicionPinch(i, distanciaExpansion), Time.deltaTime * (distanciaExpansion / tiempoExpansion));
            }
            else if (!expandiendo && timerExpandido > 0f)
            {
                if (!esperandoExpansión)
                {
                    // Retorna a la posición original
                    pinches[i].transform.localPosition = Vector3.MoveTowards(pinches[i].transform.localPosition,
                        PosicionPinch(i), Time.deltaTime * (distanciaExpansion / tiempoExpansion));
                }

            }
        }
        timerExpandido -= Time.deltaTime;

        if (timerExpansión > 0f)
        {
            timerExpansión -= Time.deltaTime;

        }else if (expandiendo)
        {
            esperandoExpansión = true;
        }
        else
        {
            esperandoExpansión = false;
        }

        pivot.Rotate(0, velocidadRotacion * Time.deltaTime, 0);
    }

    Vector3 PosicionPinch(int index, float expansion = 0f)
    {
        float angle = (float)index / cantidad * 360f; // Asegura un valor flotante
        angle *= Mathf.Deg2Rad; // Convierte a radianes correctamente

        return new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * (radio + expansion);
    }
}
