/*
 * Runs a panel with two jam actions: spending jam for a lump of coins scaled by enemy level, and
 * claiming a free jam reward that then locks for three minutes. OnEnable recomputes the prices and
 * restores the lock from the "TimeRewardLoading" string in ObscuredPrefs, so the cooldown survives
 * closing and reopening the panel. Purchases and rewards write straight into GameDataManager's jam
 * and coin totals and save them. They then play pooled coin-drop tweens or tell InGameUIManager,
 * so the HUD catches up. RewardButtonUpdate switches the reward button between its locked and open
 * looks, and a countdown coroutine calls it again once the stored deadline passes.
 */
using System.Collections;
using System.Collections.Generic;
using ScottGarland;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using EZObjectPools;
public class SkillCoinDrop : MonoBehaviour {
	/// <summary>
	/// Set in OnEnable, so it points at whichever instance was enabled most recently.
	/// </summary>
	public static SkillCoinDrop Instance;
	public EZObjectPool coinPool;
	public GameObject goCoinSpace;
	public Button btn_upgrade;
	public GameObject goTxtLoading;
	/// <summary>
	/// Jam cost of the coin drop, level × 10, set by CoinValueSetting.
	/// </summary>
	int i_jamPrice;
	public Text text_jamPrice;
	public Image img_jam;
	/// <summary>
	/// Coins granted by one coin drop, held as a BigInteger because it grows with the square of the
	/// enemy level.
	/// </summary>
	BigInteger big_coinValue;
	public Text text_coinValue;
	public Image img_coin;

	public Button btn_Reward;
	public Image img_RewardIcon;
	/// <summary>
	/// True while the reward cooldown runs; it decides which look RewardButtonUpdate applies.
	/// </summary>
	bool isLoadingTime;
	public Text text_TimeRewardLoading;
	public Image img_TimeIconRewardLoading;
	/// <summary>
	/// Jam granted per reward claim, recomputed by SetRewardJAMValue each time the button unlocks.
	/// </summary>
	int i_rewardJamValue;
	public Text text_rewardCoinValue;
	public Image img_rewardCoinImg;
	System.DateTime timeNow;
	/// <summary>
	/// Deadline of the reward cooldown, read back from ObscuredPrefs before each countdown starts.
	/// </summary>
	System.DateTime timeRewardLoad;

	void OnEnable () {
		Instance = this;
		SkillCoinDropButtonSetting();
		string setDate = ObscuredPrefs.GetString("TimeRewardLoading");
		// When nothing has been stored, the && stops before Parse runs. A stored deadline counts
		// only while it is still in the future.
		isLoadingTime = setDate != "" && System.DateTime.Parse(setDate) > System.DateTime.Now;

		RewardButtonUpdate();
	}
	void SetRewardJAMValue() {
		// Level × 20, so level 7 gives 140; from level 5000 up the value is held at 100000.
		i_rewardJamValue = GameDataManager.Instance.i_EnemyLevel*2*10;
		if(i_rewardJamValue >= 100000) {
			i_rewardJamValue = 100000;
		}
	}
	public void GetRewardButton() {
		SoundManager.Instance.PlayEffect("normal_button");
		// Ignores taps during the cooldown, so the reward cannot be claimed twice.
		if(!isLoadingTime) {
			timeNow = System.DateTime.Now;
			timeRewardLoad = timeNow.AddMinutes(3);
			// Persists the deadline as text; OnEnable and RewardButtonUpdate parse it back with
			// DateTime.Parse.
			ObscuredPrefs.SetString("TimeRewardLoading", timeRewardLoad.ToString());
			GameDataManager.Instance.i_jam += i_rewardJamValue;
			GameDataManager.Instance.DataSaveCoinJam();
			isLoadingTime = true;
			RewardButtonUpdate();
			InGameUIManager.Instance.JamAnimation();
		}
	}
	void RewardButtonUpdate() {
		if(isLoadingTime) {
			btn_Reward.interactable = false;
			// An alpha of zero hides the button's background while the countdown text sits in its
			// place.
			btn_Reward.GetComponent<Image>().color = new Color(1, 1, 1, 0);
			img_RewardIcon.gameObject.SetActive(false);
			img_rewardCoinImg.color = new Color(1,1,1,0.5f);
			text_rewardCoinValue.color = new Color(1,1,1,0.5f);
			text_rewardCoinValue.text = "Wait... >";
			text_TimeRewardLoading.gameObject.SetActive(true);
			img_TimeIconRewardLoading.gameObject.SetActive(true);

			// Re-reads the persisted deadline so the OnEnable path, which only knows the flag,
			// counts down to the same time.
			string setDate = ObscuredPrefs.GetString("TimeRewardLoading");
			timeRewardLoad = System.DateTime.Parse(setDate);
			StopCoroutine(RewardLoadingTime());
			StartCoroutine(RewardLoadingTime());
		}
		if(!isLoadingTime) {
			SetRewardJAMValue();
			btn_Reward.interactable = true;
			btn_Reward.GetComponent<Image>().color = Color.white;
			img_RewardIcon.gameObject.SetActive(true);
			img_rewardCoinImg.color = Color.white;
			text_rewardCoinValue.color = Color.white;
			// Recomputed on every unlock because the enemy level may have risen during the
			// cooldown.
			text_rewardCoinValue.text = BigIn.Tostringbig(i_rewardJamValue);
			text_TimeRewardLoading.gameObject.SetActive(false);
			img_TimeIconRewardLoading.gameObject.SetActive(false);
		}
	}
	IEnumerator RewardLoadingTime() {
		while(true) {
			// After the deadline the span turns negative. The text is unpadded, so 2 min 5 s left
			// shows "2 : 5".
			System.TimeSpan durationTime = timeRewardLoad - System.DateTime.Now;
			text_TimeRewardLoading.text = string.Format("{0} : {1}", durationTime.Minutes, durationTime.Seconds);
			// Both parts must be at or below zero, so 0 min 30 s left keeps the button locked.
			if(durationTime.Minutes <= 0 && durationTime.Seconds <= 0) {
				isLoadingTime = false;
				RewardButtonUpdate();
				yield break;
			}
			yield return null;
		}
	}
	IEnumerator RewardCoinDropAnimation() {
		while(true) {
			// Runs i from 0 to 40 inclusive, which spawns 41 coins 0.03 s apart, about 1.2 s in
			// all.
			for(int i=0;i<=40;i++) {
				GameObject goCoin = null;
				coinPool.TryGetNextObject(goCoinSpace.GetComponent<RectTransform>().position, Quaternion.identity, out goCoin);
				// TryGetNextObject can leave goCoin null when the pool has nothing free; that step
				// then only waits.
				if(goCoin) {
					// Pooled coins come back faded out, so alpha is set back to full before reuse.
					goCoin.GetComponent<Image>().DOFade(1, 0f);
					goCoin.transform.localScale = Vector3.one;
					// Random x across ±575 at local height 1030, then a 0.8 s drop to anchored y
					// −300.
					Vector3 startPos = new Vector3(Random.Range(-575f, 575f), 1030, 0f);
					goCoin.GetComponent<RectTransform>().localPosition = startPos;
					goCoin.GetComponent<RectTransform>().DOAnchorPosY(-300, 0.8f);
					// The fade begins 1 s after spawn, after the fall has ended, and the coin is
					// deactivated once it is invisible.
					goCoin.GetComponent<Image>().DOFade(0, 0.6f).SetDelay(1f).OnComplete(()=>goCoin.SetActive(false));
				}
				yield return new WaitForSeconds(0.03f);
				// Checked after the final wait, so the HUD update comes once the last coin has
				// spawned; the outer loop never runs a second pass.
				if(i==40) {
					InGameUIManager.Instance.CoinUpdatedCuzUsed();
					yield break;
				}
			}
			yield return null;
		}
	}
	void CoinValueSetting() {
		i_jamPrice = GameDataManager.Instance.i_EnemyLevel*2*5;
		// The level is cast to BigInteger before multiplying, so the whole product is computed
		// without int overflow. Level 7 gives 245000 coins for 70 jam.
		big_coinValue = (BigInteger)GameDataManager.Instance.i_EnemyLevel*GameDataManager.Instance.i_EnemyLevel*5000;
	}
	public void GetBtnSkillCoinDrop() {
		SoundManager.Instance.PlayEffect("normal_button");
		// Compares against the price computed when the panel was enabled.
		if(GameDataManager.Instance.i_jam >= i_jamPrice) {
			GameDataManager.Instance.i_jam -= i_jamPrice;
			InGameUIManager.Instance.JamUpdatedCuzUsed();
			// Coins are credited at once; the drop animation that follows is visual only.
			GameDataManager.Instance.big_coin += big_coinValue;
			GameDataManager.Instance.DataSaveCoinJam();
			// The button stays hidden and the loading text shown until CoinDropAnimation restores
			// them at its last coin.
			btn_upgrade.gameObject.SetActive(false);
			goTxtLoading.SetActive(true);
			StartCoroutine(CoinDropAnimation());
			GameDataManager.Instance.isCoinDropSkillUsed = true;
			GameDataManager.Instance.DataSaveSkill();
		} else {
			// A temporary message in the price slot; TextJamBack puts the price back after one
			// second.
			text_jamPrice.text = "Need Jam";
			StartCoroutine(TextJamBack());
		}
	}
	IEnumerator TextJamBack() {
		float total = 0;
		float duration = 1f;
		while(true) {
			// Adds scaled frame time, so a paused timescale delays the restore.
			total += Time.deltaTime;
			if(total >= duration) {
				text_jamPrice.text = i_jamPrice.ToString();
				yield break;
			}
			yield return null;
		}
	}
	void SkillCoinDropButtonSetting() {
		// Resets to the idle look in case the panel was disabled halfway through a drop animation.
		goTxtLoading.SetActive(false);
		btn_upgrade.gameObject.SetActive(true);

		CoinValueSetting();
		text_jamPrice.text = BigIn.Tostringbig(i_jamPrice);
		text_coinValue.text = BigIn.Tostringbig(big_coinValue);
		// The button is clickable only when affordable; otherwise price and coin visuals drop to
		// half alpha.
		if(GameDataManager.Instance.i_jam >= i_jamPrice) {
			btn_upgrade.interactable = true;
			img_coin.color = Color.white;
			img_jam.color = Color.white;
			text_jamPrice.color = Color.white;
			text_coinValue.color = Color.white;
		} else {
			btn_upgrade.interactable = false;
			Color newColor = new Color(1f, 1f, 1f, 0.5f);
			img_coin.color = newColor;
			img_jam.color = newColor;
			text_jamPrice.color = newColor;
			text_coinValue.color = newColor;
		}
	}
	IEnumerator CoinDropAnimation() {
		while(true) {
			for(int i=0;i<=40;i++) {
				GameObject goCoin = null;
				coinPool.TryGetNextObject(goCoinSpace.GetComponent<RectTransform>().position, Quaternion.identity, out goCoin);
				if(goCoin) {
					goCoin.GetComponent<Image>().DOFade(1, 0f);
					goCoin.transform.localScale = Vector3.one;
					Vector3 startPos = new Vector3(Random.Range(-575f, 575f), 1030, 0f);
					goCoin.GetComponent<RectTransform>().localPosition = startPos;
					goCoin.GetComponent<RectTransform>().DOAnchorPosY(-300, 0.8f);
					goCoin.GetComponent<Image>().DOFade(0, 0.6f).SetDelay(1f).OnComplete(()=>goCoin.SetActive(false));
				}
				yield return new WaitForSeconds(0.03f);
				if(i==40) {
					// Brings back the idle controls that GetBtnSkillCoinDrop hid.
					goTxtLoading.SetActive(false);
					btn_upgrade.gameObject.SetActive(true);
					text_jamPrice.gameObject.SetActive(true);
					img_jam.gameObject.SetActive(true);
					InGameUIManager.Instance.CoinUpdatedCuzUsed();
					yield break;
				}
			}
			yield return null;
		}
	}
}
