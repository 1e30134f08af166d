using System.Collections;
using System.Collections.Generic;
using UnityEngine;
    /**
     * Este script se usa en el prefab con el audiomanager y efectos de sonido que deben
     * mantenerse entre transición de escenas, para que no se corten bruscamente.
     *
     * Si ya existe un objeto con ese tag, no los instancia entre escenas. Ej. musica se llama "Musica".
     * Actualmente los botones de pausa y los efectos de sonido de UI no se instancian para cada
     * escena porque el prefab que contiene el audiomanager tiene el tag y este script lo dejé.
     * */

public class DontDestroyOnLoad : MonoBehaviour
{
    [SerializeField] private float targetVolume;
    [SerializeField] private float duration;
    [SerializeField] private bool destruirMusicaEscenaAnterior;

    void Awake()
    {
        if (destruirMusicaEscenaAnterior == false)
        {
            if (GameObject.FindGameObjectsWithTag("Musica").Length > 1)
            {
                StartCoroutine(FadeOutMusica(gameObject));
            }
            else
                DontDestroyOnLoad(gameObject);
        }
        
        
    }
    void Start()
    {
        if (destruirMusicaEscenaAnterior == true)
        {
            GameObject musica = GameObject.FindGameObjectWithTag("Musica");
            if(musica!=null) StartCoroutine(FadeOutMusica(musica));
        }
    }

    IEnumerator FadeOutMusica(GameObject obj)
    {
        float currentTime = 0;
        float start = obj.GetComponent<AudioSource>().volume;
        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            obj.GetComponent<AudioSource>().volume = Mathf.Lerp(start, targetVolume, currentTime / duration);
            yield return null;
        }
        yield return new WaitForSeconds(duration+0.3f);
        Destroy(obj);
        yield return new WaitForSeconds(0.3f);
        Destroy(gameObject);
    }
}
