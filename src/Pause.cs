/*
 * Runs the pause and options popup. On enable it hides the backdrop and a zero-scale popup, then
 * matches the music and effect on/off buttons to SoundManager's flags. Opening fades the backdrop
 * to 80% black and grows the popup over 0.5 s. Closing reverses this and calls Init once the
 * shrink ends. The toggle buttons flip SoundManager's flags, save them and redraw the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Pause : MonoBehaviour
{
    [SerializeField] public Image imgFade;
    [SerializeField] public RectTransform rtPausePopup;

    [SerializeField] public GameObject goBtnEffectON;
    [SerializeField] public GameObject goBtnEffectOFF;

    [SerializeField] public GameObject goBtnBGMON;
    [SerializeField] public GameObject goBtnBGMOFF;


    void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        // The backdrop alpha is reset to zero here because GetBtnOption fades from the current
        // alpha without setting it.
        this.imgFade.color = new Color(0, 0, 0, 0);
        this.imgFade.gameObject.SetActive(false);
        this.rtPausePopup.localScale = Vector2.zero;
        this.rtPausePopup.gameObject.SetActive(false);

        LoadUpdate();
    }

    /// <summary>
    /// Each pair shows exactly one object: the ON one when its flag is true, otherwise the OFF one.
    /// </summary>
    private void LoadUpdate()
    {
        if(SoundManager.Instance.isBGMOn)
        {
            this.goBtnBGMON.SetActive(true);
            this.goBtnBGMOFF.SetActive(false);
        }
        else
        {
            this.goBtnBGMON.SetActive(false);
            this.goBtnBGMOFF.SetActive(true);
        }

        
        if(SoundManager.Instance.isEffectOn)
        {
            this.goBtnEffectON.SetActive(true);
            this.goBtnEffectOFF.SetActive(false);
        }
        else
        {
            this.goBtnEffectON.SetActive(false);
            this.goBtnEffectOFF.SetActive(true);
        }
    }

    public void GetBtnOption()
    {
        SoundManager.Instance.PlayEffect("normal_button");
        this.imgFade.gameObject.SetActive(true);
        this.imgFade.DOFade(0.8f, 0.5f);

        this.rtPausePopup.gameObject.SetActive(true);
        this.rtPausePopup.localScale = Vector2.zero;
        this.rtPausePopup.DOScale(1, 0.5f);

        // The buttons are redrawn on open, so changes made elsewhere since the last open are
        // shown.
        LoadUpdate();
    }

    public void GetBtnBGM()
    {
        SoundManager.Instance.PlayEffect("normal_button");
        if(SoundManager.Instance.isBGMOn)
        {
            // The flag is changed before saving, so DataSave stores the new state.
            SoundManager.Instance.isBGMOn = false;
            SoundManager.Instance.StopBGM(false, 1f);
            SoundManager.Instance.DataSave();
            LoadUpdate();
        }
        else
        {
            SoundManager.Instance.isBGMOn = true;
            // Turning music back on replays it with the same arguments InGameUIManager uses at
            // start.
            SoundManager.Instance.PlayBGM(true, 5f);
            SoundManager.Instance.DataSave();
            LoadUpdate();
        }
    }

    public void GetBtnEffect()
    {
        SoundManager.Instance.PlayEffect("normal_button");
        if(SoundManager.Instance.isEffectOn)
        {
            // Only the flag changes here; no sound is stopped.
            SoundManager.Instance.isEffectOn = false;
            SoundManager.Instance.DataSave();
            LoadUpdate();
        }
        else
        {
            SoundManager.Instance.isEffectOn = true;
            SoundManager.Instance.DataSave();
            LoadUpdate();
        }
    }

    public void GetBtnRate()
    {
        SoundManager.Instance.PlayEffect("normal_button");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.tapshooter");
    }

    public void GetBtnClose()
    {
        SoundManager.Instance.PlayEffect("normal_button");
        this.imgFade.DOFade(0, 0.5f);
        // Init runs after the shrink, deactivating both objects and resetting the backdrop to
        // clear for the next open.
        this.rtPausePopup.DOScale(0, 0.5f).OnComplete(Init);
    }
}
