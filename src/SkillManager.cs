/*
 * Holds shared skill state: a static Instance set on enable, the isSkillFiveHitMode flag that
 * SkillDmgFive reads and writes, and a list of skill panels. SkillRefresh makes those panels
 * re-run their OnEnable setup, and SkillLeaderShip turns a damage value into the leadership bonus.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SkillManager : MonoBehaviour {
	public static SkillManager Instance;
	public GameObject[] goSkillScript;

	public bool isSkillFiveHitMode;
	void OnEnable () {
		Instance = this;

	}
	void SettingOn() {
	}
	public void SkillRefresh() {
		// Stops at the first null entry, so panels listed after a gap are not refreshed.
		for(int i=0;i<goSkillScript.Length;i++) {
			if(goSkillScript[i] == null) {
				Debug.Log("skill 배열 다시 조절!");
				break;
			}
			// Switching off and then on fires each panel's OnEnable, which recomputes prices
			// against the current jam.
			goSkillScript[i].SetActive(false);
			goSkillScript[i].SetActive(true);
		}
	}
	int CoinCalculation(int enemyLv) {
		// Enemy level 3 gives 9000.
		return enemyLv * enemyLv * 1000;
	}
	void WatchReward() {
		CoinCalculation(GameDataManager.Instance.i_EnemyLevel);
	}
	void SkillCoinDrop() {
		if(GameDataManager.Instance.i_jam >= 100) {
			CoinCalculation(GameDataManager.Instance.i_EnemyLevel*2);
		}
	}
	public float SkillLeaderShip(float f_DMG) {
		// Returns only the bonus, not the total: level 2 with damage 50 gives 10.
		return GameDataManager.Instance.i_skillLeadershipLv * 0.1f * f_DMG;
	}
	void SkillGrenade() {
	}
	void RestartGame() {
	}
}
