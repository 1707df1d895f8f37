/*
 * On each enable, shows the face sprite for the selected character's item ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurCharacterFaceIcon : MonoBehaviour {
	[SerializeField] private Image faceIcon;

	void OnEnable() {
		faceIcon.sprite = MyGameAssistant.main.GetItemSprite(PlayerManager.main.GetSelectedMyCharacterInfo().itemID);
	}
}
