/*
 * Sells a timed five-hit mode for jam. Buying it sets SkillManager.isSkillFiveHitMode and stores
 * that flag and a one-minute deadline in ObscuredPrefs. It also raises a purchase counter that
 * sets the next price: counter² × 100, or 50 for the first purchase. On enable the stored flag is
 * read back, so an active mode resumes its countdown from the saved deadline instead of showing
 * the price. When the countdown ends, the coroutine clears the flag, restores the price view and
 * asks InGameUIManager to update its buttons.
 */
using System.Collections;
using System.Collections.Generic;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class SkillDmgFive : MonoBehaviour {
	public Text text_Price;
	public Text text_timmer;
	public GameObject goImgClock;
	public Image img_jam;
	public Text text_info;
	public Button btn_upgrade;

	System.DateTime timeNow;
	System.DateTime timeFiveMode;
	void OnEnable() {
		ButtonSetting();
	}
	void ButtonSetting() {
		// The persisted flag overwrites whatever SkillManager held in memory.
		SkillManager.Instance.isSkillFiveHitMode = ObscuredPrefs.GetBool("IsSkillFiveHitMode", false);
		if(SkillManager.Instance.isSkillFiveHitMode) {
			btn_upgrade.interactable = false;
			string setDate = ObscuredPrefs.GetString("TimeFiveMode");
			// A true flag is expected to come with the deadline written by GetBtnSkillFiveHit.
			timeFiveMode = System.DateTime.Parse(setDate);
			StopCoroutine(TimmerSkillFiveHit());
			StartCoroutine(TimmerSkillFiveHit());
		}
		else {
			text_Price.gameObject.SetActive(true);
			// Count 0 gives 50, count 1 gives 100, count 3 gives 900.
			int i_JamPrice = GameDataManager.Instance.i_skillFiveHitCout*GameDataManager.Instance.i_skillFiveHitCout*100;
			if(GameDataManager.Instance.i_skillFiveHitCout == 0) {
				i_JamPrice = 50;
			}
			text_Price.text = BigIn.Tostringbig(i_JamPrice);
			text_timmer.gameObject.SetActive(false);
			goImgClock.SetActive(false);
			btn_upgrade.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);

			PriceButtonSetting();
		}
	}
	void PriceButtonSetting() {
		int i_JamPrice = GameDataManager.Instance.i_skillFiveHitCout*GameDataManager.Instance.i_skillFiveHitCout*100;
		if(GameDataManager.Instance.i_skillFiveHitCout == 0) {
			i_JamPrice = 50;
		}

		// Affordable means the price is at or below the jam total; otherwise the panel drops to
		// half alpha.
		if(i_JamPrice <= GameDataManager.Instance.i_jam) {
			btn_upgrade.interactable = true;
			text_info.color = new Color(1, 1, 1, 1f);
			text_Price.color = new Color(1, 1, 1, 1f);
			img_jam.color = new Color(1, 1, 1, 1f);
		}
		else {
			Color newColor = new Color(1f, 1f, 1f, 0.5f);
			btn_upgrade.interactable = false;
			text_info.color = newColor;
			text_Price.color = newColor;
			img_jam.color = newColor;
		}
	}
	public void GetBtnSkillFiveHit() {
		SoundManager.Instance.PlayEffect("normal_button");
		int i_JamPrice = GameDataManager.Instance.i_skillFiveHitCout*GameDataManager.Instance.i_skillFiveHitCout*100;
		if(GameDataManager.Instance.i_skillFiveHitCout == 0) {
			i_JamPrice = 50;
		}
		if(GameDataManager.Instance.i_jam >= i_JamPrice) {
			// Disabled before the timer coroutine takes over the price area.
			btn_upgrade.interactable = false;
			GameDataManager.Instance.i_jam -= i_JamPrice;
			SkillManager.Instance.isSkillFiveHitMode = true;
			ObscuredPrefs.SetBool("IsSkillFiveHitMode", true);
			timeNow = System.DateTime.Now;
			// The mode lasts one minute of wall-clock time, so it also runs down while the panel
			// is closed.
			timeFiveMode = timeNow.AddMinutes(1);
			ObscuredPrefs.SetString("TimeFiveMode", timeFiveMode.ToString());
			// Raised after charging, so buying at count 0 costs 50 and makes the next price 100.
			GameDataManager.Instance.i_skillFiveHitCout++;
			GameDataManager.Instance.DataSaveSkill();
			InGameUIManager.Instance.JamUpdatedCuzUsed();
			StartCoroutine(TimmerSkillFiveHit());
		}
	}
	IEnumerator TimmerSkillFiveHit() {
		text_Price.gameObject.SetActive(false);
		text_timmer.gameObject.SetActive(true);
		goImgClock.SetActive(true);
		Color newColor = Color.white;
		newColor.a = 0f;
		btn_upgrade.GetComponent<Image>().color = newColor;
		while(true) {
			// Same countdown rule as the coin reward: it ends only when both minutes and seconds
			// are at or below zero.
			System.TimeSpan durationTime = timeFiveMode - System.DateTime.Now;
			text_timmer.text = string.Format("{0} : {1}", durationTime.Minutes, durationTime.Seconds);
			if(durationTime.Minutes <= 0 && durationTime.Seconds <= 0) {
				SkillManager.Instance.isSkillFiveHitMode = false;
				ObscuredPrefs.SetBool("IsSkillFiveHitMode", false);
				btn_upgrade.interactable = true;
				btn_upgrade.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
				text_Price.gameObject.SetActive(true);
				text_timmer.gameObject.SetActive(false);
				goImgClock.SetActive(false);
				// Lets other in-game buttons react to the mode ending.
				InGameUIManager.Instance.ButtonsUpdate();
				yield break;
			}
			yield return null;
		}
	}
}
