/*
 * Runs a ranking panel that backs several game modes with Google Play leaderboards. Start colours
 * the mode buttons, wires the buttons and toggles, and subscribes to connection and score events.
 * A connection can come from the connect button, from opening the native board, or automatically
 * when the "InfinityMode" page shows with the saved flag at 1; once connected, each mode's high
 * score is submitted. Each successful submit requests scores, and each loaded list stores every
 * mode's board and rank text, then fills the slots for the current mode. The static time span and
 * collection set by the toggles govern every load and lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.UI;

public class LevelModeManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to this instance; a later instance overwrites it.
	/// </summary>
	public static LevelModeManager main;

	public Image avatar;

	/// <summary>
	/// Captured from the avatar's sprite in Start; it is the fallback avatar and, as a texture, the
	/// icon for players without one.
	/// </summary>
	private Sprite defaulttexture;

	/// <summary>
	/// Built from the first loaded player icon and then kept, so later icon loads do not replace
	/// it.
	/// </summary>
	private Sprite logo;

	public Button connectButton;

	public Text playerLabel;

	public Toggle GlobalButton;

	public Toggle FriendsButton;

	public Toggle AllTimeButton;

	public Toggle WeekButton;

	public Toggle TodayButton;

	public Button SubmitScoreButton;

	public Button openLeaderboardUiBtn;

	[SerializeField]
	private Text curModeLbl;

	[SerializeField]
	private Transform goldIconTrans;

	[SerializeField]
	private Transform diamondIconTrans;

	[SerializeField]
	private Transform liveIconTrans;

	/// <summary>
	/// Raised after each score list is processed and the slots are redrawn; the empty default lets
	/// it be invoked with no null check.
	/// </summary>
	public Action OnRecivedLeaderboard = delegate
	{
	};

	/// <summary>
	/// Slot i shows rank i+1; all slots are hidden at start and whenever their rank has no score.
	/// </summary>
	public List<RankItem> lRankItem = new List<RankItem>();

	/// <summary>
	/// Interactable only while the connection state is connected.
	/// </summary>
	public Selectable[] ConnectionDependedntButtons;

	/// <summary>
	/// Static, so the filters are shared by every instance; the collection starts at its enum's
	/// zero value.
	/// </summary>
	public static GPBoardTimeSpan displayTime = GPBoardTimeSpan.ALL_TIME;

	public static GPCollectionType displayCollection;

	[SerializeField]
	private Color selectedColor;

	[SerializeField]
	private Color initalColor;

	/// <summary>
	/// Keeps a second submit coroutine from starting while one is still running.
	/// </summary>
	private bool isSubmitting;

	[SerializeField]
	private LayoutGroup rankingItemLayout;

	[SerializeField]
	private Text connectBtnLbl;

	/// <summary>
	/// Set when opening the native board had to connect first; OnPlayerConnected clears it and
	/// shows the board.
	/// </summary>
	private bool IsopenUI;

	public LevelModeManager.DModeInfo lMode = new LevelModeManager.DModeInfo();

	private LevelType curMode = LevelType.A;

    /// <summary>
    /// Profile key for auto-connect: 1 after any connect attempt, 0 after a manual disconnect.
    /// </summary>
    private readonly string googleAutoSaveKey = "GoogleAutoConnect";

    /// <summary>
    /// Gives the world position of the matching HUD icon; any other id returns Vector3.zero.
    /// </summary>
    public Vector3 GetRewardItemTargetPos(ItemID id)
	{
		Vector3 result = Vector3.zero;
		switch (id)
		{
		case ItemID.gold:
			result = this.goldIconTrans.position;
			break;
		case ItemID.life:
			result = this.liveIconTrans.position;
			break;
		case ItemID.diamond:
			result = this.diamondIconTrans.position;
			break;
		}
		return result;
	}

	/// <summary>
	/// Uses Unity's object truth test, so a destroyed logo also falls back to the default sprite.
	/// </summary>
	public Sprite myAvata
	{
		get
		{
			if (!this.logo)
			{
				return this.defaulttexture;
			}
			return this.logo;
		}
	}

	private void Awake()
	{
		LevelModeManager.main = this;
	}

	private void Start()
	{
		using (Dictionary<LevelType, ModeRankingInfo>.Enumerator enumerator = this.lMode.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<LevelType, ModeRankingInfo> item = enumerator.Current;
				if (this.curMode == item.Key)
				{
					item.Value.mode.bgImage.color = this.selectedColor;
				}
				else
				{
					item.Value.mode.bgImage.color = this.initalColor;
				}
			}
		}
		// For example, with curMode A the label reads "A World Rnaking".
		this.curModeLbl.text = string.Concat(new object[]
		{
			this.curMode,
			" ",
			"World Rnaking"
		});
		this.playerLabel.text = "Player Disconnected";
		this.defaulttexture = this.avatar.sprite;
		SA_StatusBar.text = "Custom Leader-board example scene loaded";
		this.openLeaderboardUiBtn.onClick.AddListener(this.OpenLeaderboadUI);
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResult;
		GooglePlayConnection.ActionConnectionStateChanged += ActionConnectionStateChanged;
		GooglePlayManager.ActionScoresListLoaded += ActionScoreRequestReceived;
		GooglePlayManager.ActionScoreSubmited += OnScoreSbumitted;
		this.SubmitScoreButton.onClick.AddListener(this.SubmitBtn);
		this.connectButton.onClick.AddListener(this.ConncetButtonPress);
		// Each toggle plays the sound on every change, but only switching on changes the filter
		// and redraws, so a toggle turning off does nothing more.
		this.GlobalButton.onValueChanged.AddListener(delegate(bool b)
		{
			AudioAssistant.Shot("UIButton");
			if (b)
			{
				LevelModeManager.displayCollection = GPCollectionType.COLLECTION_PUBLIC;
				this.ChangeDisplay();
			}
		});
		this.FriendsButton.onValueChanged.AddListener(delegate(bool b)
		{
			AudioAssistant.Shot("UIButton");
			if (b)
			{
				LevelModeManager.displayCollection = GPCollectionType.COLLECTION_SOCIAL;
				this.ChangeDisplay();
			}
		});
		this.AllTimeButton.onValueChanged.AddListener(delegate(bool b)
		{
			AudioAssistant.Shot("UIButton");
			if (b)
			{
				LevelModeManager.displayTime = GPBoardTimeSpan.ALL_TIME;
				this.ChangeDisplay();
			}
		});
		this.WeekButton.onValueChanged.AddListener(delegate(bool b)
		{
			AudioAssistant.Shot("UIButton");
			if (b)
			{
				LevelModeManager.displayTime = GPBoardTimeSpan.WEEK;
				this.ChangeDisplay();
			}
		});
		this.TodayButton.onValueChanged.AddListener(delegate(bool b)
		{
			AudioAssistant.Shot("UIButton");
			if (b)
			{
				LevelModeManager.displayTime = GPBoardTimeSpan.TODAY;
				this.ChangeDisplay();
			}
		});
		UIAssistant.onShowPage += OnChangePage;
		// Stays disabled until ActionConnectionStateChanged reports a connection.
		foreach (var item in this.ConnectionDependedntButtons)
		{
			item.interactable = false;
		}

		for (int j = 0; j < this.lRankItem.Count; j++)
		{
			this.lRankItem[j].mGo.SetActive(false);
		}
	}

	private void OnDisable()
	{
		// A submit cut off by the panel turning off is not resumed; the next press sends all again.
		this.isSubmitting = false;
	}

	/// <summary>
	/// Auto-connects only for that page, only with the flag at 1, and only when not yet connected.
	/// </summary>
	private void OnChangePage(string p)
	{
		if(p == "InfinityMode")
		{
            if(ProfileAssistant.main.currentUser[googleAutoSaveKey] == 1 && GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
			{
				this.ConncetButtonPress();
			}
		}
	}

	private void SubmitBtn()
	{
		AudioAssistant.Shot("UIButton");
		if (this.isSubmitting)
		{
			return;
		}
		base.StartCoroutine(this.ISubmitting());
	}

	/// <summary>
	/// Submits every mode's high score with an empty tag, one per frame; with three modes the flag
	/// clears after three frames.
	/// </summary>
	private IEnumerator ISubmitting()
	{
		this.isSubmitting = true;
		using (Dictionary<LevelType, ModeRankingInfo>.Enumerator enumerator = this.lMode.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<LevelType, ModeRankingInfo> keyValuePair = enumerator.Current;
				GooglePlayManager.Instance.SubmitScoreById(keyValuePair.Value.mode.LEADERBOARD_ID, keyValuePair.Value.mode.highScore, string.Empty);
				yield return 0;
			}
		}
		this.isSubmitting = false;
		yield break;
	}

	private void OnScoreSbumitted(GP_LeaderboardResult result)
	{
		// The message is shown whether or not the submit succeeded; only a success leads to loads.
		SA_StatusBar.text = "Score Submit Resul:  " + result.Message;
		if (result.IsSucceeded)
		{ 
			// Each successful submit loads 10 player-centred scores (the player's own rank) and
			// the top 10 (the slots show ranks from 1); each load raises ActionScoresListLoaded,
			// which refreshes the slots.
			GooglePlayManager.Instance.LoadPlayerCenteredScores(result.Leaderboard.Id, LevelModeManager.displayTime, LevelModeManager.displayCollection, 10);
			GooglePlayManager.Instance.LoadTopScores(result.Leaderboard.Id, LevelModeManager.displayTime, LevelModeManager.displayCollection, 10);
		}
	}

	/// <summary>
	/// Stores the cached board for every mode that has one; modes without one keep their earlier
	/// board and text. Rank 3 with score 1200 gives "No.3 1200". The text stays unchanged when the
	/// player has no score under the current filters.
	/// </summary>
	private void ActionScoreRequestReceived(GooglePlayResult obj)
	{
		using (Dictionary<LevelType, ModeRankingInfo>.Enumerator enumerator = this.lMode.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<LevelType, ModeRankingInfo> item = enumerator.Current;
				GPLeaderBoard leaderBoard = GooglePlayManager.Instance.GetLeaderBoard(item.Value.mode.LEADERBOARD_ID);
				if (leaderBoard == null)
				{
					continue;
				}
				item.Value.lboard = leaderBoard;
				GPScore currentPlayerScore = leaderBoard.GetCurrentPlayerScore(LevelModeManager.displayTime, LevelModeManager.displayCollection);
				if (currentPlayerScore != null)
				{
					item.Value.myRankingText = string.Format("No.{0} {1}", currentPlayerScore.Rank, currentPlayerScore.LongScore);
				}
			}
		}
		this.UpdateRanking();
		this.OnRecivedLeaderboard();
	}

	/// <summary>
	/// Reads the current mode's stored board with the current filters. With 5 slots and scores for
	/// ranks 1–3, slots 0–2 get info and slots 3–4 are hidden.
	/// </summary>
	private void UpdateRanking()
	{
		if (this.lMode.ContainsKey(this.curMode) && this.lMode[this.curMode].lboard != null)
		{
			for (int i = 0; i < this.lRankItem.Count; i++)
			{
				GPScore score = this.lMode[this.curMode].lboard.GetScore(i + 1, LevelModeManager.displayTime, LevelModeManager.displayCollection);
				if (score != null)
				{
					GooglePlayerTemplate playerById = GooglePlayManager.Instance.GetPlayerById(score.PlayerId);
					// A player whose profile is not known is shown as "[Empty]" with the default icon.
                    this.lRankItem[i].SetInfo(i + 1, score.LongScore.ToString(), playerById != null ? playerById.name : "[Empty]", (playerById != null && playerById.hasIconImage) ? playerById.icon : this.defaulttexture.texture);
				}
				else
				{
					this.lRankItem[i].mGo.SetActive(false);
				}
			}
		}
		else
		{
			for (int j = 0; j < this.lRankItem.Count; j++)
			{
				this.lRankItem[j].mGo.SetActive(false);
			}
		}
		// Turning the layout off and on makes it lay out the changed set of active slots again.
		this.rankingItemLayout.enabled = false;
		this.rankingItemLayout.enabled = true;
	}

	/// <summary>
	/// Works as a toggle. When connected it disconnects, clears the auto flag and saves. Otherwise,
	/// unless a connection is already under way, it hooks OnPlayerConnected (which unhooks itself),
	/// connects, and saves the flag only when it changes from 0 to 1. While connecting, a press
	/// only plays the sound.
	/// </summary>
	private void ConncetButtonPress()
	{
		AudioAssistant.Shot("UIButton");
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayConnection.Instance.Disconnect();
			this.connectBtnLbl.text = "Auto \n Connect";
            ProfileAssistant.main.currentUser[googleAutoSaveKey] = 0;
            ProfileAssistant.main.SaveOnDevice();
		}
		else if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTING)
		{
			this.connectBtnLbl.text = "Connecting";
			GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
			GooglePlayConnection.Instance.Connect();
            if (ProfileAssistant.main.currentUser[googleAutoSaveKey] == 0)
            {
                ProfileAssistant.main.currentUser[googleAutoSaveKey] = 1;
                ProfileAssistant.main.SaveOnDevice();
            }
        }
	}

	/// <summary>
	/// Moves UI selection to the toggles matching the filters. It requests no new scores; the slots
	/// are rebuilt from the boards already stored.
	/// </summary>
	private void ChangeDisplay()
	{
		switch (LevelModeManager.displayTime)
		{
		case GPBoardTimeSpan.ALL_TIME:
			this.AllTimeButton.Select();
			break;
		case GPBoardTimeSpan.WEEK:
			this.WeekButton.Select();
			break;
		case GPBoardTimeSpan.TODAY:
			this.TodayButton.Select();
			break;
		}
		GPCollectionType gPCollectionType = LevelModeManager.displayCollection;
		if (gPCollectionType != GPCollectionType.COLLECTION_PUBLIC)
		{
			if (gPCollectionType == GPCollectionType.COLLECTION_SOCIAL)
			{
				this.FriendsButton.Select();
			}
		}
		else
		{
			this.GlobalButton.Select();
		}
		this.UpdateRanking();
	}

	private void OnPlayerDisconnected()
	{
		this.playerLabel.text = "Player Disconnected";
		this.connectBtnLbl.text = "Connect";
		foreach (var d in this.ConnectionDependedntButtons)
		{
			d.interactable = false;
		}
		// The loaded logo is kept, so a later connection reuses it.
		this.avatar.sprite = this.defaulttexture;
	}

	/// <summary>
	/// Any state other than connected, including connecting, disables the dependent buttons.
	/// </summary>
	private void ActionConnectionStateChanged(GPConnectionState s)
	{
		if (s == GPConnectionState.STATE_CONNECTED)
		{
			foreach (var d in this.ConnectionDependedntButtons)
			{
				d.interactable = true;
			}
		}
		else
		{
			foreach (var d in this.ConnectionDependedntButtons)
			{
				d.interactable = false;
			}
		}
	}

	/// <summary>
	/// Runs once per connect attempt because it unhooks itself first. It then submits all scores
	/// (skipped if a submit is running), loads the icon, and opens the native board if one was
	/// asked for.
	/// </summary>
	private void OnPlayerConnected()
	{
		GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
		this.connectBtnLbl.text = "Disconnect";
		this.SubmitBtn();
		if (GooglePlayManager.Instance.player != null)
		{
			GooglePlayManager.Instance.player.SmallPhotoLoaded += OnPlayerIconLoaded;
			GooglePlayManager.Instance.player.LoadIcon();
		}
		if (this.IsopenUI)
		{
			this.IsopenUI = false;
			// curMode must be a key of lMode, or the indexer throws.
			GooglePlayManager.Instance.ShowLeaderBoardById(this.lMode[this.curMode].mode.LEADERBOARD_ID);
		}
	}

	private void OnConnectionResult(GooglePlayConnectionResult result)
	{
	}

	/// <summary>
	/// Unhooks itself, then builds a sprite from the whole texture with a centred pivot, but only
	/// the first time.
	/// </summary>
	private void OnPlayerIconLoaded(Texture2D icon)
	{
		GooglePlayManager.Instance.player.SmallPhotoLoaded -= OnPlayerIconLoaded;
		if (this.logo == null)
		{
			this.logo = Sprite.Create(icon, new Rect(0f, 0f, icon.width, icon.height), new Vector2(0.5f, 0.5f));
		}
		this.avatar.sprite = this.logo;
		this.playerLabel.text = GooglePlayManager.Instance.player.name;
	}

	/// <summary>
	/// When connected, shows the native board for the current mode; otherwise it connects and
	/// remembers the request. While connecting, it only plays the sound.
	/// </summary>
	public void OpenLeaderboadUI()
	{
		AudioAssistant.Shot("UIButton");
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayManager.Instance.ShowLeaderBoardById(this.lMode[this.curMode].mode.LEADERBOARD_ID);
		}
		else if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTING)
		{
			GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
			GooglePlayConnection.Instance.Connect();
			this.IsopenUI = true;
            if (ProfileAssistant.main.currentUser[googleAutoSaveKey] == 0)
            {
                ProfileAssistant.main.currentUser[googleAutoSaveKey] = 1;
                ProfileAssistant.main.SaveOnDevice();
            }
        }
	}

	/// <summary>
	/// Highlights the chosen mode, relabels the panel and redraws from that mode's stored board
	/// without a new load.
	/// </summary>
	public void SetCurMode(InfinityMode im)
	{
		using (Dictionary<LevelType, ModeRankingInfo>.Enumerator enumerator = this.lMode.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<LevelType, ModeRankingInfo> item = enumerator.Current;
				if (im.ltype == item.Key)
				{
					item.Value.mode.bgImage.color = this.selectedColor;
				}
				else
				{
					item.Value.mode.bgImage.color = this.initalColor;
				}
			}
		}
		this.curMode = im.ltype;
		this.curModeLbl.text = string.Concat(new object[]
		{
			this.curMode,
			" ",
			"World Rnaking"
		});
		this.UpdateRanking();
	}

	/// <summary>
	/// Returns null for a mode not in the map instead of throwing.
	/// </summary>
	public ModeRankingInfo GetLeaderboard(LevelType ltyp) {
		if (!lMode.ContainsKey(ltyp)) return null;
		return lMode[ltyp];
	}

	/// <summary>
	/// A concrete, Serializable type for the mode map, so Unity can store it as a field.
	/// </summary>
	[Serializable]
	public class DModeInfo : UDictionary<LevelType, ModeRankingInfo>
	{
		public DModeInfo()
		{
		}
	}
}
