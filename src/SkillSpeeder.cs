/*
 * Shows and buys levels of the assistant speed skill, priced in jam at level² × 100 (50 at level
 * 0) and capped at level 10. Each level is labelled as 0.1 s less. At level 10 the buy button is
 * hidden and the label reads MAX. The purchase method checks both the jam total and the cap before
 * charging, then always repaints through ButtonUpdate.
 */
using UnityEngine;
using UnityEngine.UI;
using ScottGarland;

public class SkillSpeeder : MonoBehaviour {
	public Button btn_upgrade;
	public Text text_skillLv;
	public Text text_skillInfo;
	public Image img_clockIcon;
	public Text text_jamPrice;
	public Image img_jamIcon;

	void OnEnable () {
		ButtonUpdate();
	}
	public void ButtonUpdate() {
		int i_JamPrice = GameDataManager.Instance.i_skillAssistantSpeedLv*GameDataManager.Instance.i_skillAssistantSpeedLv*100;
		if(GameDataManager.Instance.i_skillAssistantSpeedLv == 0) {
			i_JamPrice = 50;
		}
		text_jamPrice.text = BigIn.Tostringbig(i_JamPrice);
		if(GameDataManager.Instance.i_skillAssistantSpeedLv < 1) {
			text_skillLv.gameObject.SetActive(false);
			text_skillInfo.color = new Color(1, 1, 1, 0.5f);
			img_clockIcon.color = new Color(1, 1, 1, 0.5f);
			if(i_JamPrice > GameDataManager.Instance.i_jam) {
				text_skillInfo.color = new Color(1, 1, 1, 0.5f);
				img_clockIcon.color = new Color(1, 1, 1, 0.5f);
			}
			else {
				text_skillInfo.color = new Color(1, 1, 1, 1f);
				img_clockIcon.color = new Color(1, 1, 1, 1f);
			}
		}
		// Covers levels 1 to 9; level 0 hides the label above, and level 10 or more is handled by
		// the final block.
		if(GameDataManager.Instance.i_skillAssistantSpeedLv >= 1 && GameDataManager.Instance.i_skillAssistantSpeedLv < 10) {
			text_skillLv.gameObject.SetActive(true);
			text_skillLv.text = "Lv."+GameDataManager.Instance.i_skillAssistantSpeedLv+"(-"+GameDataManager.Instance.i_skillAssistantSpeedLv*0.1f+"sec)";
		}
		// Affordability overrides the info and clock colours set by the level-0 branch.
		if(i_JamPrice > GameDataManager.Instance.i_jam) {
			btn_upgrade.interactable = false;
			Color newColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			img_jamIcon.color = newColor;
			text_jamPrice.color = newColor;
			text_skillInfo.color = newColor;
			img_clockIcon.color = newColor;
		}
		else {
			btn_upgrade.interactable = true;
			img_jamIcon.color = new Color(1, 1, 1, 1f);
			text_jamPrice.color = new Color(1, 1, 1, 1f);
			text_skillInfo.color = new Color(1, 1, 1, 1f);
			img_clockIcon.color = new Color(1, 1, 1, 1f);
		}
		// Runs last so that the max-level look wins over the affordability colours.
		if(GameDataManager.Instance.i_skillAssistantSpeedLv >= 10) {
			btn_upgrade.gameObject.SetActive(false);
			text_skillLv.gameObject.SetActive(true);
			text_skillLv.text = "Lv.MAX"+GameDataManager.Instance.i_skillAssistantSpeedLv+"(-"+GameDataManager.Instance.i_skillAssistantSpeedLv*0.1f+"sec)";
			text_skillInfo.color = new Color(1, 1, 1, 1f);
			img_clockIcon.color = new Color(1, 1, 1, 1f);
		}
	}
	public void GetButtonSkillSpeeder() {
		SoundManager.Instance.PlayEffect("normal_button");
		int i_JamPrice = GameDataManager.Instance.i_skillAssistantSpeedLv*GameDataManager.Instance.i_skillAssistantSpeedLv*100;
		if(GameDataManager.Instance.i_skillAssistantSpeedLv == 0) {
			i_JamPrice = 50;
		}
		// The cap check stops charging at level 10, even if the button were reached while it is
		// hidden.
		if(GameDataManager.Instance.i_jam >= i_JamPrice && GameDataManager.Instance.i_skillAssistantSpeedLv<10) {
			GameDataManager.Instance.i_jam -= i_JamPrice;
			InGameUIManager.Instance.JamUpdatedCuzUsed();
			GameDataManager.Instance.i_skillAssistantSpeedLv ++;
			GameDataManager.Instance.DataSaveSkill();
		}
		ButtonUpdate();
	}
}
