/*
 * Spawns enemies around transform.position plus center, started by contact with blue or regular
 * radar spheres. Non-random runs either place one item outside exclusionRange, or repeat
 * cantidadEnemigos times, moving the existing Energia object when energia is set and otherwise
 * instantiating Enemigo. Random runs may first spawn one memory-carrying enemy, then
 * cantidadEnemigos enemies, each of which can come out as the shiny variant. The spawneo flag
 * blocks repeat runs, and Update clears it whenever the player is outside the astral state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;


public class Spawner : MonoBehaviour
{
    [SerializeField]
    ThirdPersonChar Player;
    public GameObject Enemigo;
    [SerializeField]
    GameObject EnemigoShiny;
    [SerializeField]
    GameObject humConMemoria;
    [SerializeField]
    bool unHumConMemoria;
    [SerializeField]
    bool unHumConTP;
    public int cantidadEnemigos;
    public Vector3 center;
    public Vector3 size;
    public float exclusionRange;
    [SerializeField]
    bool item;
    [SerializeField]
    bool random;
    [SerializeField]
    bool energia;
    public bool spawneo;
    /// <summary>
    /// Copies of min and max taken in Start; EnemySpawn restores both from them after each randomly
    /// spawned enemy.
    /// </summary>
    int minAux;
    int maxAux;
    [SerializeField]
    int min = 1;
    [SerializeField]
    int max = 5;
    /// <summary>
    /// Bounds of the shiny roll in EnemySpawn.
    /// </summary>
    [SerializeField]
    int minShiny;
    [SerializeField]
    int maxShiny = 100;

    [Header("Va el trigger, no el parent")]
    [SerializeField]
    GameObject memoria;

    /// <summary>
    /// Suffix of the PlayerPrefs key "SpawnerID" + spawnerID, which is set to 1 when the linked
    /// memory is recorded.
    /// </summary>
    public string spawnerID;

    public recargaRojo prisma;

    [Header("Si es Hum con TP poner nombre del level")]
    [SerializeField]string nombreLevel;
    /// <summary>
    /// Overwritten by every placement, so after a multi-enemy run it holds the last position.
    /// </summary>
    public Vector3 posHum;

    [Header("ESFERA EN QUE PATRULLAN HUMS")]
    public GameObject esferaPatrullar;
    [Header("SPAWNEAN EN RADAR AZUL")]
    [SerializeField]
    bool radAzul;
    private void Start()
    {
        minAux = min;
        maxAux = max;
        Player = FindObjectOfType<ThirdPersonChar>();
        if (energia)
        {
            // In energia mode Enemigo becomes the grandparent of the first Energia found, the same
            // object Energia resets. Spawns then move that one object instead of cloning it.
            Enemigo = FindObjectOfType<Energia>().transform.parent.transform.parent.gameObject;   
        }
        if (memoria != null)
        {
            // GetInt returns 0 for a missing key, so this spawner's key is marked only when the
            // memory's entry is already 1.
            if (PlayerPrefs.GetInt(memoria.GetComponent<MemoriaID>().NombreMemoria) == 1)
            {
                PlayerPrefs.SetInt("SpawnerID" + spawnerID, 1);
            }
        }
        
    }
   
    
    private void Update()
    {
        // Clearing spawneo outside astral lets the next astral visit spawn again.
        if(!Player.enAstral)
        {
            spawneo = false;
        }
    }
   
    public IEnumerator EnemySpawn()
    {

        if (!random)
        {
            if(item)
            {
                if (!spawneo)
                {
                    Vector3 pos;
                    // Item points are polar: a random angle and a distance up to half the smaller
                    // of size.x and size.z, raised 1 unit. For example, size 10×6 gives a radius
                    // of 3.
                    float radius = Mathf.Min(size.x, size.z) / 2;
                    do
                    {
                        float angle = Random.Range(0, Mathf.PI * 2);
                        float distance = Random.Range(0, radius);
                        Vector3 offset = new Vector3(Mathf.Cos(angle) * distance, 1, Mathf.Sin(angle) * distance);
                        pos = transform.position + center + offset;

                    } while (Vector2.Distance(new Vector2(pos.x, pos.z), new Vector2(transform.position.x + center.x, transform.position.z + center.z)) < exclusionRange);

                    Instantiate(Enemigo, pos, Quaternion.identity);
                    posHum = pos;
                    spawneo = true;
                }
                // Item mode ends here whether or not it spawned, so it skips the loop below.
                yield break;
            }
           
            for (int i = 0; i < cantidadEnemigos; i++)
            {
                if(energia)
                {
                    // The energy object moves only once at least one wing has been collected;
                    // otherwise the iteration just waits.
                    if(Player.cantidadAlasRecolectadas > 0)
                    {
                        // Box placement keeps x and z uniform within half of size either side,
                        // with no vertical offset. For example, size.x 8 gives x offsets from -4
                        // to 4.
                        Vector3 pos = transform.position + center + new Vector3(Random.Range(-size.x / 2, size.x / 2), 0, Random.Range(-size.z / 2, size.z / 2));
                        // Enemigo is the scene object here, so each iteration moves it again and
                        // the last position wins.
                        Enemigo.SetActive(true);
                        Enemigo.transform.position = pos;
                        posHum = pos;
                    }
                    
                }
                else
                {
                    Vector3 pos = transform.position + center + new Vector3(Random.Range(-size.x / 2, size.x / 2), 0, Random.Range(-size.z / 2, size.z / 2));
                    Instantiate(Enemigo, pos, Quaternion.identity);
                    posHum = pos;
                }
                yield return new WaitForSeconds(.1f);
            }
        }

        else if(random)
        {
            // Random mode needs spawneo to be false. The first regular or shiny enemy sets it, so
            // with cantidadEnemigos at 0 it stays false.
            if(!spawneo)
            {
                // enHumEspecial is used up once: max drops to min and the player's flag is reset.
                if (Player.enHumEspecial)
                {
                    max = min;
                    Player.enHumEspecial = false;
                }
                // While noHumEspecial is set on the player, random mode spawns nothing.
                if (!Player.noHumEspecial)
                {
                    // The memory-carrying enemy comes before the regular ones and receives the
                    // memory trigger and this spawner.
                    if (unHumConMemoria)
                    {
                        Vector3 pos = transform.position + center + new Vector3(Random.Range(-size.x / 2, size.x / 2), 0, Random.Range(-size.z / 2, size.z / 2));
                        GameObject nuevoHum = Instantiate(humConMemoria, pos, Quaternion.identity);
                        posHum = pos;
                        if (memoria != null && memoria.GetComponent<MemoriaID>().valorMemoria == 1)
                        {
                            PlayerPrefs.SetInt("SpawnerID" + spawnerID, 1);
                        }
                        nuevoHum.GetComponent<Hum>().memoria = memoria;
                        nuevoHum.GetComponent<Hum>().spawner = this;
                        yield return new WaitForSeconds(.1f);
                    }

                    for (int i = 0; i < cantidadEnemigos; i++)
                    {
                        // Range(int, int) excludes its upper bound, so the roll hits minShiny once
                        // in maxShiny - minShiny values. For example, 0 and 100 give a 1 in 100
                        // chance.
                        if (Random.Range(minShiny, maxShiny) == minShiny)
                        {
                            print("Salió un hum Shiny");
                            spawneo = true;
                            Vector3 pos = transform.position + center + new Vector3(Random.Range(-size.x / 2, size.x / 2), 0, Random.Range(-size.z / 2, size.z / 2));
                            // Instances take only the spawner's yaw; pitch and roll are dropped.
                            Quaternion rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
                            GameObject nuevoHum = Instantiate(EnemigoShiny, pos, rotation);
                            // The Hum component may be on the root or on a child of the prefab, so
                            // both lookups are tried.
                            if (nuevoHum.GetComponent<Hum>() != null)
                            {
                                nuevoHum.GetComponent<Hum>().spawner = this;
                            }
                            if (nuevoHum.GetComponentInChildren<Hum>() != null)
                            {
                                nuevoHum.GetComponentInChildren<Hum>().spawner = this;
                            }
                            posHum = pos;
                        }
                        else
                        {
                            print("Salió un hum");
                            spawneo = true;
                            Vector3 pos = transform.position + center + new Vector3(Random.Range(-size.x / 2, size.x / 2), 0, Random.Range(-size.z / 2, size.z / 2));
                            Quaternion rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
                            GameObject nuevoHum = Instantiate(Enemigo, pos, rotation);
                            if (nuevoHum.GetComponent<Hum>() != null)
                            {
                                nuevoHum.GetComponent<Hum>().memoria = memoria;
                                nuevoHum.GetComponent<Hum>().spawner = this;
                            }
                            if (nuevoHum.GetComponent<Hum>() != null)
                            {
                                nuevoHum.GetComponent<Hum>().spawner = this;
                            }
                            if (nuevoHum.GetComponentInChildren<Hum>() != null)
                            {
                                nuevoHum.GetComponentInChildren<Hum>().spawner = this;
                            }
                            posHum = pos;
                        }

                        yield return new WaitForSeconds(.1f);
                        // min and max are restored after each enemy, which undoes the collapse
                        // made for enHumEspecial.
                        min = minAux;
                        max = maxAux;
                    }
                }
            }
        }

    }


    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        // The red sphere's radius is half the larger of size.x and size.z, for example 5 for 10×6,
        // while item spawns fall within half the smaller, 3. The green sphere marks
        // exclusionRange.
        Gizmos.DrawWireSphere(transform.position + center, Mathf.Max(size.x, size.z) / 2);

        if (item)
        {
            Gizmos.color = new Color(0, 1, 0, 0.5f);
            Gizmos.DrawWireSphere(transform.position + center, exclusionRange);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // A blue sphere starts a run whenever radAzul is set, whatever spawneo holds. Only
        // EnemySpawn's own checks apply then.
        if (other.gameObject.CompareTag("EsferaAzul") && radAzul ) 
        {
            StartCoroutine(EnemySpawn());
        }
        if(energia && !spawneo)
        {
            if (other.gameObject.CompareTag("Esfera"))
            {
                StartCoroutine(EnemySpawn());
                // Setting spawneo here blocks later Esfera contacts until Update clears it.
                spawneo = true;
            }
        }
        
     
    }
}
