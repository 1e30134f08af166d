/*
 * A collectable shushu. Entering the trigger shows its dialogue. Leaving after that conversation
 * was used records the shushu in preferences and saves, then either raises the global counters or,
 * when the count is already 2, plays the shushu timeline.
 */
using UnityEngine;

public class Shushu_Hoja : MonoBehaviour
{   
    [SerializeField] GameObject dialogo;
    [SerializeField] private LevelManager levelManager;
    [SerializeField] private string NombreShushu;
    [SerializeField] private int valorShushu;
    


    void Start()
    {
        dialogo.SetActive(false);
        
        levelManager = FindObjectOfType<LevelManager>();

        // For a shushu already collected, Destroy(this) removes only this component, so its
        // trigger handlers no longer run.
        if(PlayerPrefs.GetInt(NombreShushu) == 1){
            Destroy(this);
        }
        
        

    }
   

    void OnTriggerStay(Collider other)
    {

        // A Talk press while the player stays inside plays the "move" trigger on the child
        // Animator.
        if (other.gameObject.CompareTag("Player") && Input.GetButtonDown("Talk"))
        {
            GetComponentInChildren<Animator>().SetTrigger("move");
        }

    }

    void OnTriggerEnter(Collider other){
        if(other.gameObject.CompareTag("Player")){
        dialogo.SetActive(true);
         Debug.Log("Tenemos " + PlayerPrefs.GetInt("ShushusGlobal").ToString() + "ShushusGlobal"); 
        }    
    }

     void OnTriggerExit(Collider other)
    {
        
        if (other.gameObject.CompareTag("Player") && GetComponentInChildren<DialogueTrigger>().seUsoLaConversacion )
        {
            // The key is written only the first time, and only then is LevelManager's "Saving"
            // coroutine started by name.
            if(PlayerPrefs.GetInt(NombreShushu) == 0){
                valorShushu = 1;
                PlayerPrefs.SetInt(NombreShushu, valorShushu);

                levelManager.StartCoroutine("Saving");
                
            }


            // A count of 0 or 1 is raised here. At 2, the timeline plays and the counters stay
            // unchanged. Destroying the component in both branches makes this block run only once.
            if (PlayerPrefs.GetInt("ShushusGlobal") == 2)
            {   
                
                levelManager.timelineShushus.GetComponentInChildren<activar_Timeline>().timeline.Play();
                levelManager.timelineShushus.GetComponentInChildren<MemoriaID>().RegistrarID();
                Destroy(this);
            }
            else
            {
                PlayerPrefs.SetInt("ShushusGlobal", PlayerPrefs.GetInt("ShushusGlobal") + 1);
                PlayerPrefs.SetInt("MemoriasGlobal", PlayerPrefs.GetInt("MemoriasGlobal") + 1);
                Destroy(this);
                
            }
            

            
            
        }
    }
}
