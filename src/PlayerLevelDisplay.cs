/*
 * Level summary animation. Each time the object is enabled, the level label, percent label and bar
 * count up from zero to the player's level and current-level percent over animationCount frames.
 * Disabling stops the coroutine, so the next enable restarts the count from zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerLevelDisplay : MonoBehaviour {

	[SerializeField]
	private Text levelLbl;
	[SerializeField]
	private Text percentLbl;
	[SerializeField]
	private Slider bar;
	[SerializeField]
	private int animationCount = 100;


	void Awake(){
		bar.minValue = 0;
		// The bar's 0..100 range matches the percent values fed to it.
		bar.maxValue = 100;
	}

	void OnEnable(){
		StartCoroutine(IAnimation());
	}

	void OnDisable(){
		StopAllCoroutines();
	}

	IEnumerator IAnimation(){
		int count = animationCount;
		float levelNum     = 0;
		float percent      = 0;
		levelLbl.text      = string.Empty;
		percentLbl.text    = "0%";
		bar.value          = 0;

		// The increments are per frame: level 5 with 100 steps adds 0.05 each frame, so the label
		// shows the rounded running total.
		float addLevel     = 1f * PlayerManager.main.playerLevel/animationCount;
		float addPercent   = 1f * PlayerManager.main.curLevelPercent/animationCount;

		while(count > 0){
			yield return 0;
			levelNum += addLevel;
			percent += addPercent;
			levelLbl.text = string.Format("{0:F0}", levelNum);
			percentLbl.text = string.Format("{0:F0}%", percent);
			bar.value = percent;
			count--;
		}

		// The labels end on the exact values, while the bar keeps the accumulated sum of
		// increments.
		levelLbl.text = PlayerManager.main.playerLevel.ToString();
		percentLbl.text = string.Format("{0:F0}%", PlayerManager.main.curLevelPercent);
		bar.value = percent;
	}
}
