/*
 * A button that resumes episode play. On enable it picks the level index from the user's level and
 * scores. On click it starts that episode session, or opens the more-levels page once every
 * episode level is reached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class LastLevelPlayBtn : MonoBehaviour {

    [SerializeField]
    Button lastPlayBtn;

    public int lastIndex;
    [SerializeField]
    GameObject HintArrow;
    bool isUnderConstruction;
    void Awake() {
        lastPlayBtn.onClick.AddListener(OnClickedLastLevel);
    }

    void Start() {
        // Only the first start ever keeps the hint arrow; later starts, and any disable, destroy
        // it.
        if (PlayerPrefs.GetInt("IsFirstLastPlayBtn",0) == 0) {
            PlayerPrefs.SetInt("IsFirstLastPlayBtn", 1);
            
        } else if(HintArrow) {
            Destroy(HintArrow);
            HintArrow = null;
        }
    }

    void OnClickedLastLevel() {

        // Once the user's level reaches the episode count, there is no level left to resume.
        if(LevelManager.main.EpisodeLevelCount() <= ProfileAssistant.main.currentUser.level) {
            UIAssistant.main.ShowPage("MoreLevels");
            return;
        }
        LevelManager.main.SetlevelType(LevelType.Episode);
        SessionManager.main.StartSession(lastIndex);
    }



    void OnEnable() {

        
        // Example: user level 5 gives index 4. If level 4 has a score and is not the last level,
        // the button plays index 5; otherwise it replays 4.
        lastIndex = ProfileAssistant.main.currentUser.level - 1;

        if (ProfileAssistant.main.currentUser.GetEpisodeScore(lastIndex) == 0 || LevelManager.main.EpisodeLevelCount() - 1 <= lastIndex) {
            return;
        }
        lastIndex++;

    }

    void OnDisable() {
        if(HintArrow) {
            Destroy(HintArrow);
            HintArrow = null;
        }
    }



}
