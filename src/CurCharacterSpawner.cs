/*
 * While enabled, keeps an instance of the selected character's prefab as a child, reset to zero
 * local position, identity rotation and unit scale. Any earlier instance is destroyed before
 * spawning and on disable.
 */
using UnityEngine;

public class CurCharacterSpawner : MonoBehaviour {
	private Transform spawnedCharacter;
    private Transform mTrans;

	void Awake() {
		mTrans = transform;
	}

	void OnEnable() {
		if (spawnedCharacter) {
			Destroy(spawnedCharacter.gameObject);
		}

		MyCharacterInfo curMCInfo = PlayerManager.main.GetSelectedMyCharacterInfo();
		spawnedCharacter = Instantiate<Transform>(curMCInfo.prefab);
		spawnedCharacter.SetParent(mTrans);
		spawnedCharacter.localPosition = Vector3.zero;
		spawnedCharacter.localRotation = Quaternion.identity;
		spawnedCharacter.localScale = Vector3.one;
	}

	void OnDisable() {
		if (spawnedCharacter) {
			Destroy(spawnedCharacter.gameObject);
		}
		spawnedCharacter = null;
	}
}
