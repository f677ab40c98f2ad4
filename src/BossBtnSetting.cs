/*
 * Sets up one boss entry's labels and buttons from its index each time it is enabled. The name and
 * gem reward come from BossManager's arrays, and the entry's state comes from comparing that index
 * with the saved boss progress in GameDataManager.
 */
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;

public class BossBtnSetting : MonoBehaviour
{
    /// <summary>
    /// Position of this entry in BossManager's parallel boss arrays; it must be within their
    /// bounds.
    /// </summary>
    public int index;

    public Button btn_this;
    public Image img_bossImg;
    public Text txt_BossName;
    public Text txt_jamValue;
    public Image img_jamIcon;
    public Button btn_fight;
    public Text txt_fight;

    private void OnEnable()
    {
        SettingOn();
    }

    void SettingOn()
    {
        txt_BossName.text = BossManager.Instance.str_bossName[index];
        txt_jamValue.text = BigIn.Tostringbig(BossManager.Instance.i_rewardJam[index]);

        if(GameDataManager.Instance.i_bossIndex == index)
        {
            btn_this.interactable = true;
            btn_fight.interactable = true;
            img_bossImg.color = Color.white;
            txt_jamValue.color = Color.white;
            img_jamIcon.color = Color.white;

            txt_fight.text = "Fight";
            txt_fight.color = Color.white;
        }
        else
        {
            btn_this.interactable = false;
            btn_fight.interactable = false;
            Color newColor = new Color(1f, 1f, 1f, 0.5f);
            img_bossImg.color = newColor;
            txt_jamValue.color = newColor;
            img_jamIcon.color = newColor;

            // Progress below this index means the boss has not been reached yet, and progress
            // above it means the boss is already beaten; both cases are dimmed to half alpha.
            if (GameDataManager.Instance.i_bossIndex < index)
            {
                txt_fight.text = "Lock";
            }
            if (GameDataManager.Instance.i_bossIndex > index)
            {
                txt_fight.text = "Clear";
            }
            txt_fight.color = newColor;
        }

        // Checked last so it overrides all three states: while the enemy tap object is inactive,
        // as BossManager makes it from the clear popup until that popup closes, the entry shows
        // "Fighting".
        if(InGameUIManager.Instance.goTapFireEnemy.activeSelf == false)
        {
            btn_fight.interactable = false;
            txt_fight.text = "Fighting";
        }
    }
}
