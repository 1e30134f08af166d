/*
 * Places the player at a saved spawn point when a level loads. It reads PlayerPrefs and destroys
 * the opening timeline so the intro cutscene does not play again. Awake checks, in order: nivel1
 * with VencioBuho, desierto with an int PlayerPosition from 1 to 4, and nivel5 with the string
 * PlayerPosition "Tunel". For nivel5 or desierto, Start then disables control through
 * ControlDisable for a moment and turns it back on unless the opening timeline is playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Playables;
using UnityEngine;

public class PositionManager : MonoBehaviour
{
    private Transform playerPosition;
    [SerializeField] bool desierto;
    [SerializeField] public bool nivel1;
    [SerializeField] Transform transformBuho;
    [SerializeField] public bool nivel5;
    [SerializeField] Transform transformTunel;
    [SerializeField] PlayableDirector timelineAlInicio;
    [SerializeField] GameObject triggerEscenaTunel;
    //Este script se utiliza para trabajar con cutscenes, determinar dónde ocurren, dónde concluyen y si deben ocurrir una y otra vez u ocurrir sólo una
    private void Awake()
    {
        playerPosition = GetComponent<Transform>();

        // Only the value 1 counts; GetInt returns 0 for a missing key, so a fresh save keeps the
        // scene's default spawn.
        if (nivel1 && PlayerPrefs.GetInt("VencioBuho") == 1)
        {
            if(timelineAlInicio != null)
            {
                Destroy(timelineAlInicio);
            }
            playerPosition.position = transformBuho.position;
        }

        // A value above 4 still destroys the timeline but leaves the position unchanged.
        if (desierto && PlayerPrefs.GetInt("PlayerPosition")>0)
        {
            if (timelineAlInicio != null)
            {
                Destroy(timelineAlInicio);
            }
            if(PlayerPrefs.GetInt("PlayerPosition") == 1)
            {
                playerPosition.position = new Vector3(457, 32, 332);
            }
            else if (PlayerPrefs.GetInt("PlayerPosition") == 2)
            {
                playerPosition.position = new Vector3(486, 44, 813);
            }
            else if (PlayerPrefs.GetInt("PlayerPosition") == 3)
            {
                playerPosition.position = new Vector3(288, 83.5f, 1130);
            }
            else if (PlayerPrefs.GetInt("PlayerPosition") == 4)
            {
                playerPosition.position = new Vector3(1153.43f, 44.3f, 1496.16f);
            }
        }


        //Nivel 5 tiene un escenario posterior, si el jugador completó ambos escenarios, el nuevo tunel de aparición cambiará de dirección y lugar

        if(nivel5 && PlayerPrefs.GetString("PlayerPosition") == "Tunel")
        {
            triggerEscenaTunel.SetActive(false);
            playerPosition.position = transformTunel.position;
            // Turns the player to face 105 degrees around the vertical axis at the tunnel exit.
            playerPosition.eulerAngles = new Vector3(0, 105, 0);
            if (timelineAlInicio != null)
            {
                Destroy(timelineAlInicio);
            }
        }
    }
    void Start()
    {
        if (nivel5 || desierto)
        {
            StartCoroutine(PosicionarJugador());       //Igualmente, hay escenas que se inician en el nivel sin transición en su inicio, deben inicializarse en distintos momentos 
        }
    }
    IEnumerator PosicionarJugador()
    {
        //Tomarse un momento para poder encontrarse en determinado lugar o aparecer en otro lugar del mapa

        if (!GetComponent<ThirdPersonChar>().playerTimelinePlaying)
        {
            GetComponent<ControlDisable>().DesactivarControl();
            yield return new WaitForSeconds(.3f);
            // playerPosition is this same transform, so this sets the position to where the player
            // already stands after the wait.
            GetComponent<Transform>().position = playerPosition.position;
            // Destroy in Awake removes the component by the end of that frame, so Unity's null
            // check here is true when the timeline was destroyed, and control comes back.
            if(timelineAlInicio == null || !timelineAlInicio.playableGraph.IsPlaying())
            {
                GetComponent<ControlDisable>().ActivarControl();
            }
        }
    }

}
