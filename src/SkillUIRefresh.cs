/*
 * Greys out or enables a jam-priced button on each enable, comparing the inspector-set i_jamPrice
 * with GameDataManager's jam total. img_coin is optional and skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillUIRefresh : MonoBehaviour {
	public int i_jamPrice;
	public Button btn_this;
	public Text text_info;
	public Text text_jamPrice;
	public Image img_jam;
	public Image img_coin;
	void OnEnable () {
		SettingOn();
	}
	void SettingOn() {
		text_jamPrice.text = i_jamPrice.ToString();
		// Matching the price exactly counts as affordable.
		if(GameDataManager.Instance.i_jam >= i_jamPrice) {
			btn_this.interactable = true;
			text_info.color = new Color(1, 1, 1, 1f);
			text_jamPrice.color = new Color(1, 1, 1, 1f);
			img_jam.color = new Color(1, 1, 1, 1f);
			if(img_coin != null) img_coin.color = new Color(1, 1, 1, 1f);
		}
		else {
			Color newColor = new Color(1f, 1f, 1f, 0.5f);
			btn_this.interactable = false;
			text_info.color = newColor;
			text_jamPrice.color = newColor;
			img_jam.color = newColor;
			if(img_coin != null) img_coin.color = newColor;
		}
	}
}
