/*
 * A teleport trigger whose behaviour depends on its flags. On entry, any trigger with neither
 * timeline nor torii set calls Teletransportar. Torii triggers start the player's ToriiTP
 * coroutine once per stay outside astral. Water triggers mark the player as in water and, outside
 * astral, also start ToriiTP. For water, Teletransportar places the player 10 units above the last
 * recorded spot, or above spawnOrigenMoswig when that spot is zero.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TP : MonoBehaviour
{
    public ThirdPersonChar Player;
    public Transform spawnDestino;
    public bool agua;
    public bool timeline;

    [SerializeField]
    bool torii;

    public Transform spawnOrigenMoswig;

    [SerializeField]
    PlayableDirector timelineAgua;

    /// <summary>
    /// Limits torii teleports to one per stay; OnTriggerExit clears it so the next entry can fire
    /// again.
    /// </summary>
    bool exploto;
    void Awake()
    {
        Player=FindObjectOfType<ThirdPersonChar>();
        // Awake needs an object tagged "TimelineAgua" with a PlayableDirector, and the result
        // replaces any serialized value.
        timelineAgua = GameObject.FindWithTag("TimelineAgua").GetComponent<PlayableDirector>();
    }
    

    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
           if(!timeline && !torii)
            {
                Teletransportar();
            }
            if(torii && !Player.enAstral && !exploto)
            {
                StartCoroutine(Player.ToriiTP());
                exploto = true;
            }
            // A water trigger without timeline both calls Teletransportar above and, outside
            // astral, starts ToriiTP.
            if (agua && !Player.enAstral)
            {
                StartCoroutine(Player.ToriiTP());
            }
            if(agua)
            {
                Player.enAgua = true;
            }
           
          
        }
        
    }
    private void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            if (agua)
            {
                Player.enAgua = false;
            }

            exploto = false;
        }
    }
    public void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Repeats the torii check so a player who leaves astral while inside still gets
            // teleported, once.
            if (torii && !Player.enAstral && !exploto)
            {
                StartCoroutine(Player.ToriiTP());
                exploto = true;
            }
        }
    }

    public void Teletransportar()
    {
        if (!agua)
        {
            Player.transform.position = spawnDestino.position;
        }
        else
        {
               // A zero ultimoMoswigSpot counts as unset and sends the player to the fallback
               // origin. Otherwise, a spot of (4,0,2) sends the player to (4,10,2).
               if(Player.ultimoMoswigSpot.x != 0 || Player.ultimoMoswigSpot.y != 0 || Player.ultimoMoswigSpot.z != 0)
                {
                    Player.transform.position = new Vector3(Player.ultimoMoswigSpot.x, Player.ultimoMoswigSpot.y + 10, Player.ultimoMoswigSpot.z);
                }
                else
                {
                    Player.transform.position = new Vector3(spawnOrigenMoswig.position.x, spawnOrigenMoswig.position.y + 10, spawnOrigenMoswig.position.z);
                }
            
        }
      
    }
}
