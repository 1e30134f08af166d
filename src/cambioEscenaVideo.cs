/*
 * When VideoPlayer reaches its end, the loopPointReached handler subscribed in Start asks the
 * scene's cambioDeEscena to load the next level.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class cambioEscenaVideo : MonoBehaviour
{
   public VideoPlayer VideoPlayer;
   public string SceneName;

    public cambioDeEscena levelLoader;

    void Start()
    {
        levelLoader = FindObjectOfType<cambioDeEscena>();
        
        VideoPlayer.GetComponent<VideoPlayer>();
        VideoPlayer.loopPointReached += LoadScene;
    }

    void LoadScene(VideoPlayer vp)
    {
              
        levelLoader.LoadNextLevel();
    }

}
