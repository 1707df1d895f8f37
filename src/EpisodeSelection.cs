/*
 * Drives the episode picker on the menu: it shows one episode button at a time and loads a
 * matching background scene behind the menu. Index changes come from the left and right buttons or
 * from the EpisodeListBtn.OnChangeEpisode event. Each change runs SetActiveEpisode to toggle the
 * buttons and then the ISpawnEpisodeBG coroutine to swap the background. The static curEpisodeRoot
 * and isTransition fields are shared with other code, and spawnedEPIndex records which episode's
 * background is actually on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;


public class EpisodeSelection : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null until this object has woken.
    /// </summary>
    public static EpisodeSelection main;
    [SerializeField]
    GameObject[] episodeListBtns;
    [SerializeField]
    Transform menuBGRoot;
    [SerializeField]
    string[] episodeBGScene;
    
    /// <summary>
    /// The loaded background's root; this class only clears it, then waits for it to be set again
    /// after a scene load.
    /// </summary>
    public static EpisodeBGRoot curEpisodeRoot;

    public int curEpisode = -1;
    bool isFirst = true;
    [SerializeField]
    GameObject mGo;
    bool isStarted;
    /// <summary>
    /// Updated only after a load completes, so an unfinished load never counts as spawned.
    /// </summary>
    int spawnedEPIndex = -1;
    /// <summary>
    /// True while a background load is running.
    /// </summary>
    public static bool isTransition;
    #region Unity Function
    void Awake()
    {
        main = this;
        EpisodeListBtn.OnChangeEpisode += OnChangeEpisodeIndex;
    }

    void OnDestroy()
    {
        EpisodeListBtn.OnChangeEpisode -= OnChangeEpisodeIndex;
    }

    void Start()
    {
        isStarted = true;
        OnEnable();
    }
        

    void OnEnable()
    {
        if (!isStarted)
            return;

        // The first enable asks EpisodeListBtn for a focus index; if any source returns -1, the
        // next fallback is tried, ending at the last scene index.
        int setIndex = -1;
        if (isFirst)
        {
            setIndex = EpisodeListBtn.CheckFocusIndex();
            isFirst = false;
        }
        if (setIndex == -1)
            setIndex = EpisodeListBtn.curFocuseGroupIndex;
        if (setIndex == -1)
            setIndex = curEpisode;
        if (setIndex == -1)
            setIndex = episodeBGScene.Length - 1;

        OnChangeEpisodeIndex(setIndex); 
    }

    /// <summary>
    /// The background is respawned only when the index really changed and mGo is active in the
    /// hierarchy; the button toggle always runs.
    /// </summary>
    void OnChangeEpisodeIndex(int index)
    {
        bool isChangeEpisodeIndex = curEpisode != index;
        curEpisode = index;

        SetActiveEpisode();

        if (!mGo.activeInHierarchy)
            return;
            
        if (isChangeEpisodeIndex)
            SpawnEpisodeBG(); 
    }

    #endregion

    #region Public Function
    public void RightBtn()
    {
        // Wraps forward, so with 3 buttons index 2 becomes 3 % 3 = 0.
        curEpisode ++;
        curEpisode %= episodeListBtns.Length;
        SetActiveEpisode();
        SpawnEpisodeBG();
    }

    public void LeftBtn()
    {
        // Wraps backward, so index 0 becomes Length - 1.
        curEpisode --;
        if (curEpisode < 0)
            curEpisode = episodeListBtns.Length - 1;

        SetActiveEpisode();
        SpawnEpisodeBG();
    }
        
    #endregion

    #region Private Function
    void SetActiveEpisode()
    {
        for (int i = 0 ; i < episodeListBtns.Length ; i ++)
        {
            episodeListBtns[i].SetActive(i == curEpisode);
        }


        if (isTransition)
            return;
    }

    void SpawnEpisodeBG()
    {
        StartCoroutine(ISpawnEpisodeBG());
    }

    /// <summary>
    /// If the requested episode is already shown, only the skybox tint is reapplied; otherwise the
    /// old root is destroyed, the scene is loaded, and the new root is parented under menuBGRoot.
    /// </summary>
    IEnumerator ISpawnEpisodeBG(bool isShowLoading = true)
    {
        if (spawnedEPIndex == curEpisode)
        {
            RenderSettings.skybox.SetColor("_Tint" ,curEpisodeRoot.backgroundColor);
            yield break;
        }

        UIAssistant.ProtectChangePage = true;
        isTransition = true;

        if (isShowLoading)
        {
            // Waits for running panel animations before showing the Loading panel, and waits again
            // so the panel is fully shown before the load starts.
            while(CPanel.uiAnimation > 0)
                yield return 0;
                             
            UIAssistant.main.SetPanelVisible("Loading" , true , false);
            UIAssistant.main.FreezPanel("Loading" , true);
        

            while(CPanel.uiAnimation > 0)
                yield return 0;
        }

        yield return new WaitForSeconds(0.1f);


        if (curEpisodeRoot)
            Destroy(curEpisodeRoot.gameObject);

        curEpisodeRoot = null;

        // LoadSceneAsync with no mode argument uses single mode, which replaces the currently
        // loaded scenes.
        AsyncOperation ao = SceneManager.LoadSceneAsync(episodeBGScene[curEpisode]);
        while (!ao.isDone)
        {
            yield return 0;
        }

        while (!curEpisodeRoot)
        {
            yield return 0;
        }

        curEpisodeRoot.mTrans.parent = menuBGRoot;
        curEpisodeRoot.mTrans.localPosition = Vector3.zero;
        RenderSettings.skybox.SetColor("_Tint" ,curEpisodeRoot.backgroundColor);


        if (isShowLoading)
        {
            UIAssistant.main.FreezPanel("Loading" , false);
            UIAssistant.main.SetPanelVisible("Loading" , false , false);
        }

        // Keeps EpisodeListBtn's focus in step with the episode that finished loading.
        EpisodeListBtn.curFocuseGroupIndex = spawnedEPIndex = curEpisode;

        isTransition = false; 
        UIAssistant.ProtectChangePage = false;
    }

    /// <summary>
    /// Runs the load without the Loading panel and finishes only when the coroutine ends.
    /// </summary>
    public IEnumerator CheckBG()
    {
        yield return StartCoroutine(ISpawnEpisodeBG(false));
    }
    #endregion
}
