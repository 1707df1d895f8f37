/*
 * Loads nextScene asynchronously and mirrors the load progress on a slider and a percent label. On
 * a Korean system language, loading waits until the terms-of-use panel has been confirmed once.
 * ConfirmTOU stores that confirmation in PlayerPrefs and then starts the load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 비동기로 메인 씬을 로드한다.
/// 로딩바 시키고 max 값이 0.9쯤에 넘어가면 끝난다.
/// </summary>
public class IntroSceneManager : MonoBehaviour
{
    [SerializeField]
    private string nextScene;
    [SerializeField]
    private Slider loadingBar;
    [SerializeField]
    private Text text;

    [SerializeField]
    private GameObject termsofuseroot;


    private readonly string TOUKey = "TermsOfUse";
    private void Start()
    {
        if (Application.systemLanguage == SystemLanguage.Korean && PlayerPrefs.GetInt(TOUKey, 0) == 0)
        {
            termsofuseroot.SetActive(true);
        }
        else
        {
            termsofuseroot.SetActive(false);
            StartCoroutine(ILoadMain());
        }
        
    }
    IEnumerator ILoadMain()
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync(nextScene);
        while (!ao.isDone)
        {
            loadingBar.value = ao.progress;
            // The format "{0:0}" rounds to a whole number: a progress of 0.456 becomes 45.6 and
            // shows "46 % ".
            text.text = string.Format("{0:0} % ", ao.progress * 100);
            yield return 0;
        }
    }

    public void ConfirmTOU()
    {
        PlayerPrefs.SetInt(TOUKey, 1);
        PlayerPrefs.Save();
        termsofuseroot.SetActive(false);
        StartCoroutine(ILoadMain());
    }

}
