/*
 * Shows and buys levels of the leadership skill, priced in jam at level² × 100, or 50 at level 0.
 * Buying takes the jam, raises i_skillLeadershipLv and saves; ButtonUpdate then repaints the
 * label, price and button state. Each level is shown as +10%, the same rate
 * SkillManager.SkillLeadership uses.
 */
using UnityEngine;
using UnityEngine.UI;
using ScottGarland;

public class SkillLeadership : MonoBehaviour {
	public Button btn_upgrade;
	public Text text_skillLv;
	public Text text_skillInfo;
	public Text text_jamPrice;
	public Image img_jamIcon;
	void OnEnable () {
		ButtonUpdate();
	}
	public void GetButtonLvUP() {
		SoundManager.Instance.PlayEffect("normal_button");
		int i_JamPrice = GameDataManager.Instance.i_skillLeadershipLv*GameDataManager.Instance.i_skillLeadershipLv*100;
		if(GameDataManager.Instance.i_skillLeadershipLv == 0) {
			i_JamPrice = 50;
		}
		if(GameDataManager.Instance.i_jam >= i_JamPrice) {
			GameDataManager.Instance.i_jam -= i_JamPrice;
			InGameUIManager.Instance.JamUpdatedCuzUsed();
			GameDataManager.Instance.i_skillLeadershipLv ++;
		}
		// The repaint and save run even when the purchase was not affordable.
		ButtonUpdate();
		GameDataManager.Instance.DataSaveSkill();
	}
	public void ButtonUpdate() {
		int i_JamPrice = GameDataManager.Instance.i_skillLeadershipLv*GameDataManager.Instance.i_skillLeadershipLv*100;
		if(GameDataManager.Instance.i_skillLeadershipLv == 0) {
			i_JamPrice = 50;
		}
		text_jamPrice.text = BigIn.Tostringbig(i_JamPrice);
		// At level 0 the level label is hidden.
		if(GameDataManager.Instance.i_skillLeadershipLv < 1) {
			text_skillLv.gameObject.SetActive(false);
			text_skillInfo.color = new Color(1, 1, 1, 0.5f);
			if(i_JamPrice > GameDataManager.Instance.i_jam) {
				text_skillInfo.color = new Color(1, 1, 1, 0.5f);
			}
			else {
				text_skillInfo.color = new Color(1, 1, 1, 1f);
			}
		} else {
			text_skillLv.gameObject.SetActive(true);
			// Level 3 reads "Lv.3(+30%)".
			text_skillLv.text = "Lv."+GameDataManager.Instance.i_skillLeadershipLv+"(+"+GameDataManager.Instance.i_skillLeadershipLv*10+"%)";
			text_skillInfo.color = new Color(1, 1, 1, 1f);
		}
		// Runs last and overrides the info colour set above, so affordability alone decides its
		// final alpha.
		if(i_JamPrice > GameDataManager.Instance.i_jam) {
			btn_upgrade.interactable = false;
			Color newColor = new Color(1, 1, 1, 0.5f);
			img_jamIcon.color = newColor;
			text_jamPrice.color = newColor;
			text_skillInfo.color = newColor;
		}
		else {
			btn_upgrade.interactable = true;
			img_jamIcon.color = new Color(1, 1, 1, 1f);
			text_jamPrice.color = new Color(1, 1, 1, 1f);
			text_skillInfo.color = new Color(1, 1, 1, 1f);
		}
	}
}
