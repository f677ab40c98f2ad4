/*
 * Runs a first-launch tutorial as a chain of timed steps, with progress saved to ObscuredPrefs
 * flags. Start either tears the tutorial down, when saved flags show it is done, or shows a
 * consent popup until the player agrees. It then begins step one or step two depending on saved
 * progress. Step one pulses a copy of the stage button over the first real stage button and
 * alternates two hand sprites. Later steps unlock one bottom button at a time by toggling lock
 * overlays. Steps are chained with Invoke by method name, so renaming those methods silently
 * breaks the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialUI : MonoBehaviour {

    /// <summary>
    /// Assigned only on the path that keeps the tutorial alive; the teardown branch returns before
    /// reaching this assignment.
    /// </summary>
    public static TutorialUI Instance;

    public GameObject   goTutorialGroup;
    public Image        fadeLock;
    public Button       btnStage;           // Stage 버튼
    public GameObject   goFadeWhite;        // 흰색 배경 팝업
    public GameObject   handle_0;           // 핸들_0
    public GameObject   handle_1;           // 핸들_1
    public Text         txtWelcome;         // 텍스트
    public GameObject   goStagePopup;       // 스테이지 호출 popup

    /// <summary>
    /// Holds whichever hand coroutine is currently running, because each one starts the other and
    /// overwrites this field; PopupOpen stops the loop through it.
    /// </summary>
    Coroutine corHandleAnim;

    public GameObject   handleSecondPos;    // 핸들의 두번째 튜토리얼 위치

    public Button       btnTOP;             // TOP 버튼
    public Button       btnBTMSetting;      // 세팅 버튼
    public Button       btnBTMPuzzle;       // 퍼즐 버튼
    public Button       btnBTMGallery;      // 갤러리 버튼
    public Button       btnBTMInapp;        // 인앱 버튼

    public GameObject   goLockSetting;      // Setting 

    public GameObject   goLockPuzzle;       // Puzzle

    public GameObject   goLockGallery;

    public GameObject   goLockInapp;

    public GameObject   goArrowGallery;
    public GameObject   goArrowInapp;

    public GameObject   goGDPRPopup;

    // Use this for initialization
    void Start () {
        // Teardown needs the finished flag and both the first and second step flags; with finished
        // set but either step flag false, the tutorial runs again.
        if(GameDataManager.Instance.isTutorialFinished == true)
        {
            if(GameDataManager.Instance.isTutorialFirstStep == true && GameDataManager.Instance.isTutorialSecondStep == true)
            {
                DestroyTutorial();
                return;
            }
        }
        Instance = this;
        
        // Consent is re-read from storage on every launch with a default of false, so a fresh
        // install shows the popup before any tutorial step.
        GameDataManager.Instance.isGDPRAgree = ObscuredPrefs.GetBool("IsGDPRAgree", false);

        if(GameDataManager.Instance.isGDPRAgree == false)
        {
            GDPR();
        }
        else
        {
            goGDPRPopup.SetActive(false);
            Destroy(goGDPRPopup);

            if(goTutorialGroup.activeSelf == false)
            {
                goTutorialGroup.SetActive(true);
            }
            // Resume case: first step done, second not, so the stage button is hidden and the
            // gallery step starts directly. Every other combination, including both flags false,
            // restarts step one.
            if (GameDataManager.Instance.isTutorialFirstStep == true && GameDataManager.Instance.isTutorialSecondStep == false)
            {
                btnStage.gameObject.SetActive(false);
                SecondTutorial();
            }
            else
            {
                handle_0.SetActive(false);
                handle_1.SetActive(false);
                // Delays count from now: Setting at 1 s, the hand loop at 1.5 s (which also makes
                // the stage button clickable), and the text swap at 2.5 s.
                Invoke("Setting", 1f);
                Invoke("TextAnim", 2.5f);
                Invoke("HandleAnim", 1.5f);
                btnStage.interactable = false;
                btnTOP.interactable = false;
                goLockSetting.SetActive(true);
                goLockPuzzle.SetActive(false);
                goLockGallery.SetActive(true);
                goLockInapp.SetActive(true);
            }
        }



	}

    void GDPR()
    {
        goFadeWhite.SetActive(true);
        goFadeWhite.GetComponent<Image>().DOFade(0.7f, 0.2f);

        goGDPRPopup.SetActive(true);
        goGDPRPopup.GetComponent<RectTransform>().localScale = Vector2.zero;
        goGDPRPopup.GetComponent<RectTransform>().DOScale(1f, 0.5f);
    }

    /// <summary>
    /// Saves consent, then repeats the same branch as Start's consented path, so a change to one
    /// branch should be mirrored in the other.
    /// </summary>
    public void GetBtnGDPRAgree()
    {
        GameDataManager.Instance.isGDPRAgree = true;
        ObscuredPrefs.SetBool("IsGDPRAgree", true);
        // A zero-duration fade drops the backdrop to transparent at once instead of animating it.
        goFadeWhite.GetComponent<Image>().DOFade(0f, 0f);
        goFadeWhite.SetActive(false);
        goGDPRPopup.GetComponent<RectTransform>().DOScale(0f, 0.5f).OnComplete(() =>
        {
            goGDPRPopup.SetActive(false);     
        });

        if (goTutorialGroup.activeSelf == false)
        {
            goTutorialGroup.SetActive(true);
        }
        if (GameDataManager.Instance.isTutorialFirstStep == true && GameDataManager.Instance.isTutorialSecondStep == false)
        {
            btnStage.gameObject.SetActive(false);
            SecondTutorial();
        }
        else
        {
            handle_0.SetActive(false);
            handle_1.SetActive(false);
            Invoke("Setting", 1f);
            Invoke("TextAnim", 2.5f);
            Invoke("HandleAnim", 1.5f);
            btnStage.interactable = false;
            btnTOP.interactable = false;
            goLockSetting.SetActive(true);
            goLockPuzzle.SetActive(false);
            goLockGallery.SetActive(true);
            goLockInapp.SetActive(true);
        }
    }
    void DestroyTutorial()
    {
        Destroy(goTutorialGroup);
        Destroy(goLockSetting);
        Destroy(goLockPuzzle);
        Destroy(goLockGallery);
        Destroy(goLockInapp);
        Destroy(gameObject);
    }

    void Setting()
    {
        if (goStagePopup.activeSelf == true)
        {
            goStagePopup.SetActive(false);
        }
        fadeLock.gameObject.SetActive(true);
        // Copies the world position of stageBtn[0], so the tutorial's button sits exactly over the
        // first stage button. A loop count of -1 with Yoyo makes the 0.1 punch repeat until tweens
        // on that transform are killed.
        btnStage.GetComponent<RectTransform>().position = UIManager.Instance.stageBtn[0].GetComponent<RectTransform>().position;
        Vector3 punchScale;
        punchScale = new Vector3(0.1f, 0.1f, 0.1f);
        btnStage.GetComponent<RectTransform>().DOPunchScale(punchScale, 1f, 1, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    void TextAnim()
    {
        // Shrinks and fades the text over 0.4 s and swaps its content only on completion, while it
        // is invisible, then grows and fades it back in over 0.3 s.
        txtWelcome.DOFade(0f, 0.4f);
        txtWelcome.GetComponent<RectTransform>().DOScale(0f, 0.4f).OnComplete(() =>
        {
            txtWelcome.text = "Click,\nPlay Game";
            txtWelcome.GetComponent<RectTransform>().DOScale(1f, 0.3f);
            txtWelcome.DOFade(1f, 0.3f);
        });
        
    }

    void HandleAnim()
    {
        btnStage.interactable = true;
        corHandleAnim = StartCoroutine(HandleFirst());
    }
    /// <summary>
    /// HandleFirst and HandleSecond ping-pong: each adds deltaTime until it reaches 0.8 s, swaps
    /// the visible hand, starts the other coroutine and ends. One full cycle is therefore 1.6 s; at
    /// 60 fps each swap lands on about the 48th frame.
    /// </summary>
    IEnumerator HandleFirst()
    {
        float total = 0f;
        float duration = 0.8f;

        while (true)
        {
            total = total + Time.deltaTime;

            if(total >= duration)
            {
                handle_0.SetActive(false);
                handle_1.SetActive(true);
                if(corHandleAnim != null)
                {
                    corHandleAnim = null;
                }
                corHandleAnim = StartCoroutine(HandleSecond());
                yield break;
            }
            yield return null;
        }    
    }
    IEnumerator HandleSecond()
    {
        float total = 0f;
        float duration = 0.8f;

        while (true)
        {
            total = total + Time.deltaTime;

            if (total >= duration)
            {
                handle_1.SetActive(false);
                handle_0.SetActive(true);
                if (corHandleAnim != null)
                {
                    corHandleAnim = null;
                }
                corHandleAnim = StartCoroutine(HandleFirst());
                yield break;
            }
            yield return null;
        }    
    }

    /// <summary>
    /// Relies on HandleAnim having already started a loop, which happens 1.5 s after start, the
    /// same moment btnStage becomes interactable. The method stops the loop, moves both hands to
    /// handleSecondPos and restarts it there.
    /// </summary>
    public void PopupOpen()
    {
        btnStage.GetComponent<Image>().DOFade(0f, 0.2f).OnComplete(() =>
        {
            // The button is deactivated only after its 0.2 s fade-out completes.
            btnStage.gameObject.SetActive(false);
        });
        goStagePopup.SetActive(true);
        // Resetting the scale to zero makes the popup grow from nothing each time it opens.
        goStagePopup.GetComponent<RectTransform>().localScale = Vector2.zero;
        goStagePopup.GetComponent<RectTransform>().DOScale(1f, 0.3f);
        StopCoroutine(corHandleAnim);
        handle_0.SetActive(false);
        handle_1.SetActive(false);
        handle_0.GetComponent<RectTransform>().position = handleSecondPos.GetComponent<RectTransform>().position;
        handle_1.GetComponent<RectTransform>().position = handleSecondPos.GetComponent<RectTransform>().position;
        corHandleAnim = StartCoroutine(HandleFirst());
    }

    /// <summary>
    /// Only the gallery lock is opened, and the dim overlay jumps to 0.8 alpha with no animation.
    /// After 2 s SecondTutorial2 adds the pointing arrow.
    /// </summary>
    void SecondTutorial()
    {
        fadeLock.gameObject.SetActive(true);
        fadeLock.DOFade(0.8f, 0f);
        goLockSetting.SetActive(true);
        goLockPuzzle.SetActive(true);
        goLockGallery.SetActive(false);
        goLockInapp.SetActive(true);
        // A zero-duration scale snaps the text to nothing, so the next tween grows it from zero
        // over 0.5 s.
        txtWelcome.GetComponent<RectTransform>().DOScale(0f, 0f);
        txtWelcome.GetComponent<RectTransform>().DOScale(1f, 0.5f);
        txtWelcome.text = "Well done.";

        Invoke("SecondTutorial2", 2f);
    }

    void SecondTutorial2()
    {
        txtWelcome.text = "Click the button.";
        goArrowGallery.SetActive(true);
        Vector3 punchScale;
        punchScale = new Vector3(0.1f, 0.1f, 0.1f);
        goArrowGallery.GetComponent<RectTransform>().DOPunchScale(punchScale, 1f, 1, 1f).SetLoops(-1, LoopType.Yoyo);
        btnBTMGallery.GetComponent<RectTransform>().DOPunchScale(punchScale, 1f, 1, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// The second-step flag is saved at the gallery click, so a relaunch after this point no longer
    /// resumes into step two. DOKill(false) stops the endless pulses without completing them.
    /// </summary>
    public void GetBtnGallery()
    {
        fadeLock.gameObject.SetActive(false);
        txtWelcome.text = "This is Gallery. \n You can Get Pictures.";
        goArrowGallery.GetComponent<RectTransform>().DOKill(false);
        btnBTMGallery.GetComponent<RectTransform>().DOKill(false);
        GameDataManager.Instance.isTutorialSecondStep = true;
        ObscuredPrefs.SetBool("IsTutorialSecondStep", true);
        Invoke("ThridTutorial", 3f);
    }

    /// <summary>
    /// Runs 3 s after the gallery click. It leaves only the in-app lock off and moves the pointing
    /// arrow from gallery to in-app.
    /// </summary>
    public void ThridTutorial()
    {
        txtWelcome.text = "Last, Click the button.";
        goLockSetting.SetActive(true);
        goLockPuzzle.SetActive(true);
        goLockGallery.SetActive(true);
        goLockInapp.SetActive(false);
        goArrowGallery.SetActive(false);
        goArrowInapp.SetActive(true);
        Vector3 punchScale;
        punchScale = new Vector3(0.1f, 0.1f, 0.1f);
        goArrowInapp.GetComponent<RectTransform>().DOPunchScale(punchScale, 1f, 1, 1f).SetLoops(-1, LoopType.Yoyo);
         btnBTMInapp.GetComponent<RectTransform>().DOPunchScale(punchScale, 1f, 1, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    public void ThirdInapp()
    {
        fadeLock.gameObject.SetActive(true);
        // The overlay jumps to 0.9, holds for 4 s, then fades with the text over 1 s, ending at 5
        // s just as FinishTutorial fires.
        fadeLock.DOFade(0.9f, 0f);
        txtWelcome.text = "You can Get Free hints.\n Thankyou.";
        fadeLock.DOFade(0f, 1f).SetDelay(4f);
        txtWelcome.DOFade(0f,1f).SetDelay(4f);
        Invoke("FinishTutorial", 5f);
    }

    public void FinishTutorial()
    {
        // Saves the third-step and finished flags. Start's teardown check reads the finished flag
        // with the first and second step flags, not this one.
        GameDataManager.Instance.isTutorialThirdStep = true;
        ObscuredPrefs.SetBool("IsTutorialThirdStep", true);
        GameDataManager.Instance.isTutorialFinished = true;
        ObscuredPrefs.SetBool("IsTutorialFinishedㅋ", true);

        fadeLock.gameObject.SetActive(false);
        txtWelcome.gameObject.SetActive(false);
        goLockSetting.SetActive(false);
        goLockPuzzle.SetActive(false);
        goLockGallery.SetActive(false);
        goLockInapp.SetActive(false);
        btnTOP.gameObject.SetActive(false);
        goArrowInapp.GetComponent<RectTransform>().DOKill(false);
        btnBTMInapp.GetComponent<RectTransform>().DOKill(false);
        // Killing the pulse leaves the button at whatever scale it had mid-punch, so it is snapped
        // back to one here.
        btnBTMInapp.GetComponent<RectTransform>().localScale = Vector3.one;
        goArrowInapp.SetActive(false);
    }
}
