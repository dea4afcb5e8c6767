/*
 * Loads a scene by build index in the background behind a loading screen and progress bar. Scene
 * activation is held back until loading reaches 0.9 and the ScreenFader has finished fading in. It
 * also waits for the permission flag that GivePermission sets, and the permission popup is shown
 * until then.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MoveToScene : MonoBehaviour
{
    public static MoveToScene Instance;
    private AsyncOperation sceneAO;
    public int SceneID;
    public GameObject LoadingScreen;
    public bool LoadSceneOnAwake;
    public GameObject PermissionPopUp;

    [SerializeField] private Slider loadingProgbar;
    [SerializeField] private Text loadingText;
    private const float LOAD_READY_PERCENTAGE = 0.9f;

    void Awake()
    {
        if (Instance != null)
            Destroy(this);

        if (PermissionPopUp != null)
            PermissionPopUp.SetActive(false);

        Instance = this;

        if (LoadingScreen != null)
            LoadingScreen.SetActive(false);

        if (LoadSceneOnAwake)
            StartCoroutine(LoadSceneOnAwake_IE());
    }

    IEnumerator LoadSceneOnAwake_IE()
    {
        // The automatic load starts one second after Awake rather than at once.
        yield return new WaitForSeconds(1);
        ChangeScene(SceneID);
    }

    public void ChangeScene(int ID)
    {
        if (LoadingScreen != null)
            LoadingScreen.SetActive(true);

        SceneID = ID;
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {
        loadingText.text = "LOADING...";
        sceneAO = SceneManager.LoadSceneAsync(SceneID);
        // With activation off, progress stops at 0.9 and isDone stays false, so readiness is
        // judged by the 0.9 threshold.
        sceneAO.allowSceneActivation = false;

        while (!sceneAO.isDone)
        {
            loadingProgbar.value = sceneAO.progress;
            if(sceneAO.progress >= LOAD_READY_PERCENTAGE)
            {
                loadingProgbar.value = 1;
                loadingText.text = "READY!!";
                ScreenFader Sf = FindObjectOfType<ScreenFader>();
                Sf.StartFadeIn();
                while (!Sf.FadingInDone)
                {
                    yield return null;
                }

                // Waits frame by frame until GivePermission sets the flag; if no popup is
                // assigned, it waits on the flag alone.
                while (PlayerPrefs.GetInt("UserHasGivenPermission") == 0)
                {
                    if (PermissionPopUp != null && !PermissionPopUp.activeSelf)
                    {
                        PermissionPopUp.SetActive(true);
                    }
                    yield return null;
                }
                sceneAO.allowSceneActivation = true;
            }
            
            Debug.Log(sceneAO.progress);
            yield return null;
        }
    }

    public void GivePermission()
    {
        PlayerPrefs.SetInt("UserHasGivenPermission", 1);
    }
}
