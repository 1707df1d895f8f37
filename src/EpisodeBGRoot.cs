/*
 * Builds an episode background. It registers itself as EpisodeSelection's current root and tints
 * the skybox with backgroundColor whenever it is enabled. It keeps one instance of the selected
 * character's prefab under characterSpawnPos and replaces it each time PlayerManager reports a
 * character change.
 */
using UnityEngine;

public class EpisodeBGRoot : MonoBehaviour {
	public Transform mTrans;

	[SerializeField]	Transform characterSpawnPos;
	Transform spawnedCharacter;
	public Color backgroundColor = Color.white;

	void Awake(){
		EpisodeSelection.curEpisodeRoot = this;

		PlayerManager.OnChangeCharacter += OnChangeCharacter;	
	}

	void Start(){
		SpawnCharacter ();
	}

	void OnEnable(){
		RenderSettings.skybox.SetColor ("_Tint", backgroundColor);
	}

	void OnChangeCharacter(MyCharacterInfo mi){
		SpawnCharacter ();
	}

	void OnDestroy(){
		// Unsubscribing from the static event stops it from calling into this destroyed object.
		PlayerManager.OnChangeCharacter -= OnChangeCharacter;	

		if (spawnedCharacter) {
			Destroy (spawnedCharacter.gameObject);
		}
	}

	/// <summary>
	/// Destroys any earlier character first. After parenting, it resets local scale, position and
	/// rotation so the character sits exactly on the spawn point.
	/// </summary>
	void SpawnCharacter(){
		if (spawnedCharacter) {
			Destroy (spawnedCharacter.gameObject);
		}		
		spawnedCharacter = Instantiate (PlayerManager.SelectedCharacterInfo.prefab);

		spawnedCharacter.SetParent (characterSpawnPos);

		spawnedCharacter.localScale = Vector3.one;
		spawnedCharacter.localPosition = Vector3.zero;
		spawnedCharacter.localRotation = Quaternion.identity;
	}
}
