using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Bridges the player's profile and service data to Google Play saved games. A save or saved-games
/// UI request made while signed out is parked in curMode and replayed once the player connects.
/// </summary>
public class GoogleSavedGameManager : MonoBehaviour {

	private enum Mode {
		None,
		Save,
		ShowUI,
	}
	
	/// <summary>
	/// Holds at most one pending request. A later request made before connecting overwrites an
	/// earlier one.
	/// </summary>
	private Mode curMode = Mode.None;



	// --------------------------------------
	// INITIALIZATION
	// --------------------------------------

	void Start() {
		
		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResult;

        //bind all the game events
        GooglePlaySavedGamesManager.ActionNewGameSaveRequest += ActionNewGameSaveRequest;
		
		GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
		  
		GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
    }    
	
	void OnDestroy() {
		GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionResultReceived -= OnConnectionResult;
		
		//unbind all the listeners from game events
		GooglePlaySavedGamesManager.ActionNewGameSaveRequest -= ActionNewGameSaveRequest;

		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
		  
		GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
	}
	
	// --------------------------------------
	//  PUBLIC METHODS
	// --------------------------------------
	
	//this method will check if player is already connected and start connection process
	//if he is not connected.
	private bool CheckConnection() {
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			return true;
		} else {
			GooglePlayConnection.Instance.Connect();
			return false;
		}
	}

	/* Called when the list of available saved games has been loaded. If any save
	* is found, the player is asked whether to load the first one.*/
	private void ActionAvailableGameSavesLoaded(GooglePlayResult res) {


		// One-shot handler. LoadSavedGames subscribes again on every call, so each call gets
		// exactly one callback.
		GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;



		if(res.IsSucceeded) {

			foreach(GP_SnapshotMeta m in GooglePlaySavedGamesManager.Instance.AvailableGameSaves) {
			}

			if(GooglePlaySavedGamesManager.Instance.AvailableGameSaves.Count >0){
				
				// Only the first save in the list is offered, whatever the list's length.
				GP_SnapshotMeta spanshot =GooglePlaySavedGamesManager.Instance.AvailableGameSaves[0];
				AndroidDialog dialog = AndroidDialog.Create ("Load Snapshot?", "Would you like to load " + spanshot.Title );
				dialog.ActionComplete += OnSpanshotLoadDialogComplete;
			}

		} else {
			AndroidMessage.Create("Fail", "Available Game Saves Load failed");
		}
	}
	
	
	
	private void OnSpanshotLoadDialogComplete(AndroidDialogResult res) {
		
		
		if(res == AndroidDialogResult.YES) {
			
			// Index 0 is read again when the dialog closes, not kept from when it opened.
			GP_SnapshotMeta m =GooglePlaySavedGamesManager.Instance.AvailableGameSaves[0];
			
			GooglePlaySavedGamesManager.Instance.LoadSpanshotByName(m.Title);
		} 
		
		
	}
	
	
	/* Fired when a new game save is requested.
	 */
	private void ActionNewGameSaveRequest() {
		SA_StatusBar.text = "New  Game Save Requested, Creating new save.."; 
		StartCoroutine (MakeScreenshotAndSaveGameData());
		AndroidMessage.Create("Result", "New Game Save Request");
	}


	/* Fired when a requested snapshot has been loaded. This may occur after a call to
	 * LoadSpanshotByName, or when the user chooses a saved game from the UI provided
	 * by the ShowSavedGamesUI command.*/
	private void ActionGameSaveLoaded(GP_SpanshotLoadResult result) {
		//this method id called when the game spanshot is loaded
		if(result.IsSucceeded){			
			// Order matters: the loaded data replaces the in-memory profile and service data, is
			// then written to the device, and only then are dependent systems refreshed so
			// counters show the loaded values.
			GoogleSaveData gsdata=  JsonConvert.DeserializeObject<GoogleSaveData>(result.Snapshot.stringData);
			ProfileAssistant.main.currentUser = gsdata.cUser;
			ServiceAssistant.main.sData = gsdata.sData;
			ProfileAssistant.main.SaveOnDevice();
			ServiceAssistant.main.SaveData();
			ServiceAssistant.main.Refresh();
			AchievementManager.main.Inital();
			ItemCounter.RefreshAll();
			AndroidMessage.Create("Game Data Loaded"," Ok");
		}
	}
	
	
	private void ActionGameSaveResult(GP_SpanshotLoadResult  result) {
		
		
		// One-shot handler, subscribed again right before each CreateNewSnapshot call.
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;


		if(result.IsSucceeded) {
			SA_StatusBar.text = "Games Saved: " + result.Snapshot.meta.Title; 
		} else {
			SA_StatusBar.text = "Games Save Failed"; 
		}  
		
		
		AndroidMessage.Create("Game Save Result", SA_StatusBar.text);

	}
	
	
	
	private void ActionConflict(GP_SnapshotConflict result) {
		//this method is called when the game save conflict is detected.
		GP_Snapshot original = result.Snapshot;
		GP_Snapshot conflict = result.ConflictingSnapshot;
		
		//the conflict is resolved automatically by picking the most recently modified snapshot
		
		GP_Snapshot winner = original;
		// Strict less-than: when both timestamps are equal (say 1000 and 1000), the original
		// snapshot wins.
		if(original.meta.LastModifiedTimestamp < conflict.meta.LastModifiedTimestamp) {
			winner = conflict;
		}
		
		result.Resolve(winner);
	}
	
	
	
	// --------------------------------------
	// Events
	// --------------------------------------
	
	private void OnPlayerDisconnected() {
	}
	
	private void OnPlayerConnected() {
		switch (curMode) 
		{
		case Mode.None:
			break;
			case Mode.Save:
				StartCoroutine(MakeScreenshotAndSaveGameData());
			break;
			case Mode.ShowUI:
				int MaxNumberOfSavedGamesToShow = 5;
				GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("See My Saves", MaxNumberOfSavedGamesToShow, true, true);
			break;

		}


		// Reset after every connection so a parked request runs once and is not replayed on a
		// later reconnect.
		curMode = Mode.None;
	}
	
	private void OnConnectionResult(GooglePlayConnectionResult result) {
	}
	
	// --------------------------------------
	// private methods
	// --------------------------------------
	
	IEnumerator MakeScreenshotAndSaveGameData() {
		// ReadPixels reads the rendered frame, so the capture waits until the frame is finished.
		yield return new WaitForEndOfFrame ();
		// If the connection dropped while waiting, nothing is captured or saved.
		if(!GooglePlayConnection.CheckState())  
			yield break;
		
		int width = Screen.width;
		int height = Screen.height;
		
		
		// Full-screen RGB24 without mipmaps. A 1080x1920 screen takes about 6.2 MB of pixel data.
		Texture2D Screenshot  = new Texture2D(width, height, TextureFormat.RGB24, false);
		Screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		Screenshot.Apply();
		CurrentUser cu  =ProfileAssistant.main.currentUser;
		GoogleSaveData gsdata= new GoogleSaveData();
		gsdata.cUser = cu;
		gsdata.sData = ServiceAssistant.main.sData;
		
		string GPSaveGameTitle = "Indiboy";
		string description = " Diamond: " + cu[ItemID.diamond]+" Gold " + cu[ItemID.gold] + " Last level: " + cu.level ;
		string serializedObject = JsonConvert.SerializeObject(gsdata);
		long TotalPlayedTime = ProfileAssistant.main.currentUser.playTime;
		// Subscribed before the request is made, so the result callback cannot be missed.
		GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
		GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(GPSaveGameTitle, description, Screenshot, serializedObject, TotalPlayedTime);
		// The screenshot texture only lives for this call and is destroyed in the same frame it
		// was passed on.
		Destroy(Screenshot);
		
	}
	
	
	// --------------------------------------
	// GET / SET
	// --------------------------------------





	
	public void CreateNewSnapshot() {
		//user have requested to save the game, lets check if he is loggined and if not, lets try to sign in first
		//once his account is connected we going to save game
		if(!CheckConnection()) {		
			// The save is deferred until OnPlayerConnected runs it.
			curMode = Mode.Save;
			return;
		}
		
		
		
		StartCoroutine (MakeScreenshotAndSaveGameData());
		
		
	}	
	
	public void ShowSavedGamesUI() {
		//this methods is called to load sned loaded UI for players, we going to check if player loggined first
		if(!CheckConnection()) {
			curMode = Mode.ShowUI;
			return;
		}
		
		int MaxNumberOfSavedGamesToShow = 5;
		GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("See My Saves", MaxNumberOfSavedGamesToShow, true, true);
		
	}
	
	
	public void LoadSavedGames() {
		

		//load list of available game saves, one it's loaded we are going to show it in the dialog box
		//if any game saves found.
		
		
		
		
		GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
		GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames();
		SA_StatusBar.text = "Loading saved games.. ";
		
		
	}



}
