/*
 * Serves as the persistent app root kept across scene loads: the first instance becomes the
 * singleton and later copies destroy themselves. It caps the frame rate at 60, loads saved data,
 * sequences lobby transition tweens, and loads scenes asynchronously, holding activation until the
 * unload animation has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NonDestruct : MonoBehaviour
{
    public static NonDestruct _instance;

    public static NonDestruct instance
    {
        get
        {
            return _instance;
        }
    }
    public UnityEngine.UI.Image background;

    public GameObject thirdParty;
    public GameObject saveState;
    public GameObject audioManager;

    void Awake()
    {
        DontDestroyOnLoad(this);
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        Application.targetFrameRate = 60;
        
        DataManager.LoadData();
        
    }




    /// <summary>
    /// The tween t runs last, after 0.9 seconds in total. With singlePlayer, the homepage unload
    /// animation plays first and the single-player load animation starts at 0.8 seconds.
    /// </summary>
    public void OpenCloseDoor(DG.Tweening.Tween t = null, bool singlePlayer = false)
    {

        DG.Tweening.Sequence m_Sequence = DG.Tweening.DOTween.Sequence();
        if (singlePlayer)
        {
            m_Sequence.AppendCallback(() => LobbyAnimation.instance.HomepageUnloadAnimation());
        }
        m_Sequence.AppendInterval(0.8f);
        if (singlePlayer)
        {
            m_Sequence.AppendCallback(() => LobbyAnimation.instance.SPloadAnimation());
        }
        m_Sequence.AppendInterval(0.1f);
        m_Sequence.Append(t);
    }



    /// <summary>
    /// Ignored while a load is in progress; the scene loads but waits to be activated.
    /// </summary>
    public void loadScene(int scene)
    {
        if (!loading)
        {
            loading = true;
            sceneAsync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene);
            sceneAsync.allowSceneActivation = false;
        }
    }
    private AsyncOperation sceneAsync;
    public bool loading = false;
    void Update()
    {
        if (loading)
        {
            // Unity holds async progress at 0.9 while activation is disallowed, so that value
            // means the scene is loaded.
            if (sceneAsync != null && sceneAsync.progress >= 0.9f)
            {
                StartCoroutine(showProgress());
            }
        }
    }

    /// <summary>
    /// Checks every 0.5 seconds until the unload animation flag is set, then activates the scene
    /// and allows a new load.
    /// </summary>
    IEnumerator showProgress()
    {
        
        while(!GlobalVariables.sceneUnloadAnimCompleted)
        {
            yield return new WaitForSeconds(.5f);
        }
        sceneAsync.allowSceneActivation = true;
        loading = false;
    }

    /// <summary>
    /// Opens a store URL built from the application identifier after one second.
    /// </summary>
    public void promptforRate()
    {
        Invoke("promptforRateDelay", 1f);
    }

    void promptforRateDelay()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}
