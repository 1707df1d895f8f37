/*
 * Acts as a scene-wide hub for shared assets and platform services. Awake sets a static main
 * reference, through which other code looks up fonts, item and mission sprites, music names and
 * store entries in dictionaries filled in the inspector; each getter returns null or an empty
 * string when the key is absent. It also starts Firebase analytics, forwards events to Firebase or
 * Unity Analytics, and opens store and web pages. It builds Android share intents from text or a
 * captured screenshot, and a shared isSharing flag makes both text-sharing methods return early
 * while the screenshot coroutine runs.
 */
using AdvancedInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyGameAssistant : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until this component has awoken.
    /// </summary>
    public static MyGameAssistant main;
    public Camera UICamera;
    public Camera PlatformCamera;

    /// <summary>
    /// Shown in the version label as primeVersion.subVersion; for example, 1 and 4 give "Version
    /// 1.4".
    /// </summary>
    public int primeVersion;
    public int subVersion;

    [SerializeField]
    Text verLbl;

    public Font defaultFont;

    [SerializeField]
    TextFx.TextFxUGUI phaseText;

    public DFont fontList = new DFont();
    /// <summary>
    /// Keyed by item ID and read by both GetItemInfo and the ItemID overload of GetItemSprite.
    /// </summary>
    public ItemSpriteDictionary ItemInfos = new ItemSpriteDictionary();
    public MissionSpriteDictionary missionSprite = new MissionSpriteDictionary();
    public ActionBtnModeSprite actionBtnModeSprite = new ActionBtnModeSprite();
    public MinimapIconInfo minimapIconInfo = new MinimapIconInfo();
    /// <summary>
    /// Maps each store item to the scroll entry whose select button ShowStore triggers.
    /// </summary>
    public StoreInfo storeIndex = new StoreInfo();
    /// <summary>
    /// GetBGM resolves the two random values to concrete tracks before the lookup, so those random
    /// values are never looked up here.
    /// </summary>
    public DBGMType bgmName = new DBGMType();
    public DItemSprte itemSprites = new DItemSprte();

    public Material movableKeyMatOn;
    public Material movableKeyMatOff;

    [SerializeField]
    Sprite defaultSprite;

    public GameObject mapAbilityInfoPrefab;

    /// <summary>
    /// Filled in Awake by OR-ing in the Barrier and EnemyProtect layers, so any serialized value is
    /// kept alongside them.
    /// </summary>
    [HideInInspector]
    public LayerMask enemyProtectLayer;


    /// <summary>
    /// Activates the text object before setting the text and playing animation 0 from time 0.
    /// </summary>
    public void StartPhaseTextAni(string t)
    {
        phaseText.GameObject.SetActive(true);
        phaseText.SetText(t);
        phaseText.AnimationManager.PlayAnimation(0f, 0);
    }

    /// <summary>
    /// Random puzzle and random suspense values are first replaced by one of two concrete tracks.
    /// The integer Random.Range(0, 2) excludes its upper bound, so it yields 0 or 1. The resolved
    /// value is then looked up, and a missing entry gives an empty string.
    /// </summary>
    public string GetBGM(BGMType bt)
    {
        if(bt == BGMType.RandomPuzzle)
        {
            int rndNum = UnityEngine.Random.Range(0, 2);

            switch (rndNum)
            {
                case 0:
                    bt = BGMType.PuzzleJungle;
                    break;
                case 1:
                    bt = BGMType.PuzzleDark;
                    break;

                default:
                    bt = BGMType.PuzzleJungle;
                    break;
            }
        }
        else if(bt == BGMType.RandomSuspense)
        {
            int rndNum = UnityEngine.Random.Range(0, 2);
            switch (rndNum)
            {
                case 0:
                    bt = BGMType.Suspense2;
                    break;
                case 1:
                    bt = BGMType.SuspenseSpooky;
                    break;

                default:
                    bt = BGMType.SuspenseSpooky;
                    break;
            }
        }

        if(!bgmName.ContainsKey(bt))
        {
            return string.Empty;
        }

        return bgmName[bt];
    }

    /// <summary>
    /// Does nothing while CPanel.uiAnimation is above zero or the item has no entry. Otherwise it
    /// opens the Store page first and then triggers that item's select button.
    /// </summary>
    public void ShowStore(StoreItemName sn)
    {
        if(CPanel.uiAnimation > 0)
        {
            return;
        }

        if(!storeIndex.ContainsKey(sn))
        {
            return;
        }

        UIAssistant.main.ShowPage("Store");
        storeIndex[sn].SelectBtnClicked();
    }

    /// <summary>
    /// Checks the key before indexing and returns null for unknown keys, so callers must handle a
    /// null sprite.
    /// </summary>
    public Sprite GetItemSprite(string key)
    {
        if (!itemSprites.ContainsKey(key))
        {
            return null;
        }

        return itemSprites[key];
    }



    public Sprite GetMissionSprite(MissionType mt)
    {
        if (!missionSprite.ContainsKey(mt))
        {
            return null;
        }

        return missionSprite[mt];
    }

    /// <summary>
    /// Returns only the sprite part of the item's info, or null when the ID has no entry.
    /// </summary>
    public Sprite GetItemSprite(ItemID id)
    {
        if (!ItemInfos.ContainsKey(id))
        {
            return null;
        }

        return ItemInfos[id].itemSprite;
    }

    public ItemInfo GetItemInfo(ItemID id)
    {
        if(!ItemInfos.ContainsKey(id))
        {
            return null;
        }

        return ItemInfos[id];
    }


    void Awake()
    {
        main = this;
        // Sets one bit per layer index; for example, if Barrier were layer 8, this ORs in 1 << 8 =
        // 256.
        enemyProtectLayer |= (1 << LayerMask.NameToLayer("Barrier"));
        enemyProtectLayer |= (1 << LayerMask.NameToLayer("EnemyProtect"));

        verLbl.text = string.Format("Version {0}.{1}", primeVersion, subVersion);
    }


    private void Start()
    {
        SA.AndroidNative.Firebase.Analytics.Init();
    }

    /// <summary>
    /// msg may be null and is passed on unchanged.
    /// </summary>
    public void SendAnalytics(string s, Dictionary<string,object> msg = null)
    {
        SA.AndroidNative.Firebase.Analytics.LogEvent(s, msg);
    }

    public void SendUnityAnalytics(string s, Dictionary<string, object> msg = null)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(s, msg);
    }

    public void AppicationQuit()
    {
        Application.Quit();
    }
    
    /// <summary>
    /// Runs PostScreenshot with no message, so the shared text is just a line break followed by the
    /// app link.
    /// </summary>
    public void ShareScreehshot()
    {
        StartCoroutine(PostScreenshot());
    }

    public void ShareGame()
    {
        string appLink = string.Format("This is Awesome Game https://play.google.com/store/apps/details?id=melvavia.game.indiboy");
        // Shares plain text through the Android share sheet with an empty package argument, unlike
        // the coroutines that name a target package.
        AndroidSocialGate.StartShareIntent("IndiBoy", appLink, string.Empty);
    }

    /// <summary>
    /// The target of OpenMelvaviaYoutubeChannel, opened through OpenUrl.
    /// </summary>
    const string MelvaviaYouTubeChannel = "https://www.youtube.com/channel/YOUR_CHANNEL_ID";
    public void OpenMelvaviaYoutubeChannel()
    {
        OpenUrl(MelvaviaYouTubeChannel);
    }

    public void OpenAppReviewPage()
    {
        // Uses the market: scheme, which Android hands to an installed store app.
        Application.OpenURL("market://details?id=melvavia.game.indiboy");
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }


    /// <summary>
    /// True from the start of PostScreenshot until one second after its share intent starts.
    /// </summary>
    bool isSharing;

    /// <summary>
    /// For an Episode level the text gives the level index and its stored clear time. For any other
    /// level type it gives the type's name and that type's best score.
    /// </summary>
    public void ShareCurLevelScore()
    {
        if(isSharing)
        {
            return;
        }

        string urlMsg = string.Empty;
        if (LevelManager.main.curLevelType == LevelType.Episode)
        {
            urlMsg = string.Format("Episode Level:{0} Clear Time:{1}", LevelManager.CurLevelInfo.levelIndex, ProfileAssistant.main.currentUser.GetEpisodeScore(LevelManager.CurLevelInfo.levelIndex));
        }
        else
        {
            urlMsg = string.Format("Infinity {0} Mode Best Score: {1}", LevelManager.main.curLevelType.ToString(), ProfileAssistant.main.currentUser.GetLevelScore(LevelManager.main.curLevelType));
        }

        ShareWithMsg(urlMsg);
    }

    public void ShareWithMsg(string msg)
    {
        if (isSharing)
        {
            return;
        }

        // The message is followed by a line break and the store link.
        string appLink = msg + " \n https://play.google.com/store/apps/details?id=melvavia.game.indiboy";
        AndroidSocialGate.StartShareIntent("IndiBoy This is Awesome Game", appLink, string.Empty);
    }


    IEnumerator PostScreenshot(string msg = null)
    {
        isSharing = true;
        // ReadPixels copies from the current render target, so capture waits until the frame has
        // finished rendering.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        yield return new WaitForEndOfFrame();

        // Apply uploads the read pixels to the texture before it is handed to the share intent.
        tex.Apply();

        yield return new WaitForEndOfFrame();

        string title = "IndiBoy This is Awesome Game";
        // String concatenation treats a null msg as empty, so the text then begins with the line
        // break.
        msg += " \n" + ServiceAssistant.GetAppLink(RuntimePlatform.Android);

        AndroidSocialGate.StartShareIntent(title, msg, tex, string.Empty);
        Destroy(tex);

        // Holds the sharing flag for one more second, blocking repeated share taps during that
        // time.
        yield return new WaitForSeconds(1f);
        isSharing = false;
    }

    /// <summary>
    /// Does the same capture as PostScreenshot, but within one frame, with fixed text and a named
    /// target package, and without touching isSharing.
    /// </summary>
    IEnumerator PostFBScreenshot()
    {
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        
        AndroidSocialGate.StartShareIntent("Hello Share Intent", "This is my text to share", tex, "facebook.katana");
        Destroy(tex);
    }

    /// <summary>
    /// Does the same one-frame capture as PostFBScreenshot, aimed at a different package.
    /// </summary>
    IEnumerator PostWhatsappScreenshot()
    {
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        AndroidSocialGate.StartShareIntent("Hello Share Intent", "This is my text to share", tex, "whatsapp");
        Destroy(tex);
    }


    /// <summary>
    /// These concrete subclasses fix UDictionary's key and value types so Unity can serialize them
    /// as fields.
    /// </summary>
    [Serializable]
    public class DFont : UDictionary<SystemLanguage, Font>
    {
    }
    
    [Serializable]
    public class ItemSpriteDictionary : UDictionary<ItemID, ItemInfo>
    {

    }

    [Serializable]
    public class MissionSpriteDictionary : UDictionary<MissionType, Sprite>
    {

    }

    [Serializable]
    public class ActionBtnModeSprite : UDictionary<ActionBtnMode, Sprite>
    {

    }

    [Serializable]
    public class MinimapIconInfo : UDictionary<MinimapIconType, MinimapAbilityInfo>
    {

    }

    [Serializable]
    public class StoreInfo : UDictionary<StoreItemName, ScrollRectEnsureItem>
    {

    }

    [Serializable]
    public class DBGMType : UDictionary<BGMType, string>
    {

    }

    [Serializable]
    public class DItemSprte : UDictionary<string, Sprite>
    {

    }

}
