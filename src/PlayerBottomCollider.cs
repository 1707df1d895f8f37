/*
 * Once the game has started, a trigger touching a ground-tagged collider passes that ground to the
 * player controller's BottomCollider.
 */
using UnityEngine;
using WELROZO;

public class PlayerBottomCollider : MonoBehaviour
{
    private void OnTriggerEnter(Collider other) {
        if (!SessionManager.main.startGame) return;
        if (!other.CompareTag(GroundCollider.mTag)) return;

        GroundCollider gc = other.GetComponent<GroundCollider>();
        WELROZOPlayerController.main.BottomCollider(gc);
    }
}
