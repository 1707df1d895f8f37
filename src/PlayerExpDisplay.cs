/*
 * Experience bar. Start sets the slider range to 0..MaxlevelExp and places each player ability's
 * marker along the slider in proportion to its requireExp. Each time the bar is enabled, the
 * slider animates from 0 to the player's experience in 31 steps, popping each marker whose
 * requirement has been reached. Disabling resets all markers, so they can pop again on the next
 * showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerExpDisplay : MonoBehaviour {
	[SerializeField]
	private Text expLbl;
	[SerializeField]
	private Slider expSlider;

	private int pExp;

	private int totalExp;
	[SerializeField]
	private Color defaultAbilityBgColor = Color.white;
	[SerializeField]
	private Color activeAbilityBgColor  = Color.yellow;

	private RectTransform sliderRTrans;

	[SerializeField]
	private bool isDisplayBar;

	void Start(){

		totalExp = PlayerManager.main.MaxlevelExp;


		expSlider.minValue = 0;
		expSlider.maxValue = totalExp;


		sliderRTrans = expSlider.GetComponent<RectTransform>();

		float w = sliderRTrans.sizeDelta.x;
		// startPos lies half the slider width left of its local position. For example, with a
		// width of 400, totalExp 1000 and requireExp 250, the marker sits 100 units right of
		// startPos.
		Vector3 startPos = sliderRTrans.localPosition - Vector3.right * w * 0.5f;
		startPos.y = 0;

		float unitEx = 1f/totalExp;

		List<PlayerAbility> lPA = PlayerManager.main.lPlayerAbility;

		for(int n = 0; n < lPA.Count; n++){
			lPA[n].pAbilityUI.barMarker.localPosition = startPos + Vector3.right * w * lPA[n].requireExp * unitEx;
		}

		// Unity's first OnEnable ran before Start and returned early because isStarted was false.
		// So Start resets the markers, sets the flag, and starts the first animation itself.
		OnDisable();
		isStarted = true;
		OnEnable();
	}

	private bool isStarted;
	void OnEnable(){
		if(!isStarted) return;
		expSlider.value = 0;
		StartCoroutine(IPlayerExpSliderAni());
	}

	void OnDisable(){
		if(!isDisplayBar) return;

		List<PlayerAbility> lPA = PlayerManager.main.lPlayerAbility;

		for(int n = 0; n < lPA.Count; n++){
			lPA[n].isUsedMarker = false;
			lPA[n].pAbilityUI.barMarker.DOKill();
			lPA[n].pAbilityUI.markerBg.DOKill();
			lPA[n].pAbilityUI.markerBg.color = defaultAbilityBgColor;
			lPA[n].pAbilityUI.barMarker.localScale = Vector3.one;
			lPA[n].pAbilityUI.infoTrans.DOKill();
			lPA[n].pAbilityUI.infoBg.DOKill();
			lPA[n].pAbilityUI.infoTrans.localScale = Vector3.one;
			lPA[n].pAbilityUI.infoBg.color = defaultAbilityBgColor;
		}
	}

	IEnumerator IPlayerExpSliderAni(){

		// Waits until no panel animation is running before counting up.
		while(CPanel.uiAnimation > 0){
			yield return 0;
		}

		List<PlayerAbility> lPA = PlayerManager.main.lPlayerAbility;

		pExp = PlayerManager.main.playerExp;

		int cnt = 30;

		// With pExp 300, dm is 10, and i from 0 to 30 gives slider values 0, 10, ... 300, spaced
		// 0.05 s apart.
		float dm = 1f * pExp/cnt;

		int i = 0;
		while(i <= cnt){
			expSlider.value = dm * i;
			if(isDisplayBar){
				for(int n = 0; n < lPA.Count; n++){
					if(lPA[n].isUsedMarker) continue;
					// Rounding the value up lets a marker pop as soon as the displayed value
					// reaches its requirement, even between whole steps.
					if(lPA[n].requireExp <= Mathf.CeilToInt(expSlider.value)){
						AudioAssistant.Shot("Popexplosion");
						lPA[n].pAbilityUI.barMarker.localScale = Vector3.one * 0.8f;
						lPA[n].pAbilityUI.barMarker.DOScale(1.2f, 1f).SetEase(Ease.InOutBounce);
						lPA[n].pAbilityUI.markerBg.DOColor(activeAbilityBgColor, 1);
						lPA[n].isUsedMarker = true;

						lPA[n].pAbilityUI.infoTrans.localScale = Vector3.one * 0.8f;
						lPA[n].pAbilityUI.infoTrans.DOScale(1f, 1).SetEase(Ease.InOutBounce);
						lPA[n].pAbilityUI.infoBg.DOColor(activeAbilityBgColor, 1);
					}
				}
			}
			i++;
			expLbl.text = string.Format("{0} : {1}", LocalizationAssistant.main["label_exp"], ((int)expSlider.value).ToString());
			yield return new WaitForSeconds(0.05f);
		}
		// The final label uses the exact experience rather than the truncated float slider value.
		expLbl.text = string.Format("{0} : {1}", LocalizationAssistant.main["label_exp"], pExp.ToString());
	}

    private class NochInfo {
        public bool isUsed;
        public Transform t;
        public NochInfo(Transform t) {
            this.t = t;
        }
    }

}
