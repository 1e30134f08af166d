/*
 * Manages scene changes with a fade. Timed transitions fire the transition animator's Start
 * trigger, stop every Theme_Controller's music, have AudioManager fade this scene's audio and,
 * after a delay, load by build index or by name. Preloading paths start LoadSceneAsync with
 * activation held back and store it in operation, which AllowCargarEscena or LoadLevelCargado
 * later release, so a preload must have started first. Build index 2 serves as the menu and the
 * current index plus one as the next level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class cambioDeEscena : MonoBehaviour
{
    [SerializeField]
    private ControlDisable control;
    [SerializeField]
    public Animator transition;
    [SerializeField]
    public float transitionTime = 5f;

    [SerializeField]
    private bool cambiarAutomaticamente;
    [SerializeField]
    private bool cambiarAlMenuAnim;
    [SerializeField]
    public float tiempoParaCambiarAutomaticamente = 4;

    public bool reproducirAudio;
    public string nombreDelAudio;

    [SerializeField]
    private bool menu;
    private Sound theme;

    public int levelIndex;

    [SerializeField]
    private bool cargarDuranteEscena;


    [SerializeField]
    private Theme_Controller[] themes;

    public bool cargarEscenaAlFinalizarDialogo;
    public bool cargarDesdeTP;


    AsyncOperation operation;
    private void Awake()
    {
        // Found here, replacing the inspector value; it can be null, so every use checks it first.
        control = FindObjectOfType<ControlDisable>();

        if (!menu)
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            Cursor.visible = true;
        }
        // Runs after both branches, so the cursor always ends unlocked and only its visibility
        // depends on menu.
        Cursor.lockState = CursorLockMode.None;

    }



    private void Start()
    {
        if (reproducirAudio)
        {
            AudioManager.instance.Play(nombreDelAudio);
            AudioManager.instance.fadeAudio(nombreDelAudio, 1, 1);
        }

        if (cambiarAutomaticamente)
        {
            // Invoke finds the method by its name string, so renaming LoadNextLevel stops the
            // automatic change without a compile error.
            Invoke("LoadNextLevel", tiempoParaCambiarAutomaticamente);
        }

        if (cargarDuranteEscena)
        {
            StartCoroutine(CargarDuranteEscena());
        }
        if (cambiarAlMenuAnim)
        {
            Invoke("LoadMenu", tiempoParaCambiarAutomaticamente);
        }

        // Collected in Start, so a PararThemes call before this sees null and stops nothing.
        themes = FindObjectsOfType<Theme_Controller>();
    }





    IEnumerator CargarDuranteEscena()
    {
        Resources.UnloadUnusedAssets();
        yield return new WaitForSeconds(1);
        // With cargarDesdeTP, a fixed scene is preloaded and left waiting; nothing in this
        // coroutine activates it.
        if (cargarDesdeTP)
        {
            print("cargando");
            Application.backgroundLoadingPriority = ThreadPriority.Low;
            operation = SceneManager.LoadSceneAsync("Nivel 3");

            // With activation off, Unity loads the scene but does not switch to it until this flag
            // is set true.
            operation.allowSceneActivation = false;

            yield break;
        }


        Application.backgroundLoadingPriority = ThreadPriority.Low;
        operation = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex + 1);
        operation.allowSceneActivation = false;

        // Example: with tiempoParaCambiarAutomaticamente at 4, the switch comes about 1 + 4 + 2 =
        // 7 seconds after Start, provided loading has also finished.
        if (!cargarEscenaAlFinalizarDialogo)
        {
            yield return new WaitForSeconds(tiempoParaCambiarAutomaticamente);
            transition.SetTrigger("Start");
            yield return new WaitForSeconds(2);
            operation.allowSceneActivation = true;
        }

    }

    IEnumerator CargarPuzzleDuranteTimeline(string nombreEscena)
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        // Replaces any operation already stored, so a later release activates this scene instead.
        operation = SceneManager.LoadSceneAsync(nombreEscena);
        operation.allowSceneActivation = false;

        yield return null;
    }

    public void CargarDuranteTimeline(string nombreEscena)
    {
        StartCoroutine(CargarPuzzleDuranteTimeline(nombreEscena));
    }


    public void AllowCargarEscena()
    {
        // During the first second of CargarDuranteEscena, operation is still null and this access
        // throws.
        if (cargarDuranteEscena)
        {
            operation.allowSceneActivation = true;
        }
        else
        {
            LoadNextLevel();
        }
    }

    public void LoadNextLevel()
    {
        StartCoroutine(LoadLevel(SceneManager.GetActiveScene().buildIndex + 1));
    }


    public void LoadNextLevelInstantly()
    {
        Resources.UnloadUnusedAssets();

        PararThemes();

        if (reproducirAudio)
        {
            AudioManager.instance.fadeAudio(nombreDelAudio, 1, 0);
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void LoadMenu()
    {
        StartCoroutine(LoadLevel(2));
    }

    public void LoadLevelIndex(int levelIndex)
    {
        StartCoroutine(LoadLevel(levelIndex));
    }

    public void LoadLevelName(string levelName, bool reproducirAudioTransicion)
    {
        StartCoroutine(LoadLevelByName(levelName, reproducirAudioTransicion));
    }

    public void LoadLevelNameNoAsync(string levelName, bool reproducirAudioTransicion)
    {
        StartCoroutine(LoadLevelByNameNoAsync(levelName, reproducirAudioTransicion));
    }


    IEnumerator LoadLevelByNameNoAsync(string levelName, bool reproducirAudioTransicion)
    {
        Resources.UnloadUnusedAssets();

        PararThemes();
        transition.SetTrigger("Start");

        if (reproducirAudio)
        {
            AudioManager.instance.fadeAudio(nombreDelAudio, 4, 0);
        }

        // Controls are disabled half a second in; the total wait is 0.5 + transitionTime + 2,
        // which is 7.5 s with the default of 5.
        yield return new WaitForSeconds(0.5f);
        if (control != null)
        {
            control.DesactivarControl();
        }
        yield return new WaitForSeconds(transitionTime + 2f);
        SceneManager.LoadScene(levelName);
    }

    public void LoadLevelCargado()
    {
        StartCoroutine(LoadLevelCargadoCoroutine());
    }

    IEnumerator LoadLevelCargadoCoroutine()
    {
        Resources.UnloadUnusedAssets();

        PararThemes();
        transition.SetTrigger("Start");

        if (reproducirAudio)
        {
            AudioManager.instance.fadeAudio(nombreDelAudio, 4, 0);
        }
        
        if (control != null)
        {
            control.DesactivarControl();
        }
        // Needs an operation from CargarDuranteEscena or CargarDuranteTimeline; activation is
        // allowed 2 s after the transition starts.
        yield return new WaitForSeconds(2);
        operation.allowSceneActivation = true;
    }

    IEnumerator LoadLevel(int levelIndex)
    {
        Resources.UnloadUnusedAssets();

        PararThemes();
        transition.SetTrigger("Start");

        if (reproducirAudio)
        {
            AudioManager.instance.fadeAudio(nombreDelAudio, 4, 0);
        }

        // With the default transitionTime of 5, the scene loads 7 s after the trigger.
        yield return new WaitForSeconds(transitionTime + 2f);
        SceneManager.LoadScene(levelIndex);
    }

    IEnumerator LoadLevelByName(string levelName, bool reproducirAudioTransicion)
    {
        Resources.UnloadUnusedAssets();

        PararThemes();
        transition.SetTrigger("Start");

        if (reproducirAudio)
        {
            AudioManager.instance.fadeAudio(nombreDelAudio, 4, 0);
        }
        if (reproducirAudioTransicion)
        {
            AudioManager.instance.Play("transition");
        }
        yield return new WaitForSeconds(0.5f);
        if (control != null)
        {
            control.DesactivarControl();
        }
        // Default timing is 0.5 + 5 + 1 = 6.5 s before the asynchronous load begins.
        yield return new WaitForSeconds(transitionTime + 1f);
        StartCoroutine(LoadAsync(levelName));


    }

    IEnumerator LoadAsync(string levelName)
    {
        Application.backgroundLoadingPriority = ThreadPriority.High;
        // This local variable is separate from the operation field, so a held preload reference is
        // left untouched; the load runs at high background priority.
        AsyncOperation operation = SceneManager.LoadSceneAsync(levelName);

        while (!operation.isDone)
        {
            yield return null;
        }
    }

    public void cambiarAlMenu()
    {
        Resources.UnloadUnusedAssets();

        PararThemes();
        // Loads the menu at once, with no transition trigger or audio fade.
        SceneManager.LoadScene(2);
    }

    private void PararThemes()
    {
        if (themes != null)
        {
            foreach (Theme_Controller theme in themes)
            {
                // Each coroutine runs on this component, so it ends when this object is destroyed
                // by the scene change.
                StartCoroutine(theme.pararMusica());
            }
        }
        
    }
}
