/*
 * Drives the tutorial's on-screen guidance around TotorialPuzzle. After enabling, a coroutine loop
 * moves a hand sprite from piece 1 to its home until TotorialPuzzle reports the first placement
 * through FirstPuzzleSuccessed. A blinking UI hand then points at the hint button until GetBtnHint
 * spends a hint, drives TotorialPuzzle.HintMove and marks the tutorial finished; chained Invoke
 * calls time the text prompts. When TotorialPuzzle reports the solve, SuccessPopup opens a popup
 * that steers the player to the screenshot button and then the home button, which loads the main
 * scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class TutorialIngameUI : MonoBehaviour
{
    /// <summary>
    /// Set on each enable; TotorialPuzzle calls FirstPuzzleSuccessed and SuccessPopup and reads
    /// isFirstMoved through it.
    /// </summary>
    public static TutorialIngameUI Instance;
    public GameObject goHandle_0;
    public GameObject goHandle_1;
    public GameObject uiGoHandle_0;
    public GameObject uiGoHandle_1;
    /// <summary>
    /// Set once the first placement is reported; guards FirstPuzzleSuccessed and the check in
    /// TotorialPuzzle.SnapToOriginalPos.
    /// </summary>
    public bool isFirstMoved;
    public bool isSecondMoved;
    public Text txtInfo;
    public Button btnHint;
    public Text txtHintCount;
    /// <summary>
    /// The running guidance coroutine; each step stores its successor here, so StopCoroutine on it
    /// halts whichever loop is active.
    /// </summary>
    private Coroutine corTutorial;
    public Image imgFade;
    public GameObject goPopup;
    public GameObject goBtnScreenShot;
    public GameObject goBtnHome;
    public Text txtSuccess;
    public GameObject goScreenshotClose;

    void OnEnable()
    {
        Instance = this;
        txtHintCount.text = GameDataManager.Instance.hintNum.ToString();

        if (uiGoHandle_0.gameObject.activeSelf)
        {
            uiGoHandle_0.gameObject.SetActive(false);
        }

        if (uiGoHandle_1.gameObject.activeSelf)
        {
            uiGoHandle_1.gameObject.SetActive(false);
        }


        // Hint button, fade overlay, success text and popup all start off; later steps turn them
        // on.
        btnHint.interactable = false;
        imgFade.gameObject.SetActive(false);
        txtSuccess.gameObject.SetActive(false);
        goPopup.SetActive(false);

        // The hand loop starts 0.5 s later; HandleStep_0 reads TotorialPuzzle.Instance.piece, so
        // the puzzle must be set up by then.
        Invoke("CorStart", 0.5f);
    }

    void CorStart()
    {
        if (corTutorial != null)
        {
            StopCoroutine(corTutorial);
        }

        corTutorial = StartCoroutine(HandleStep_0());
    }

    IEnumerator HandleStep_0()
    {
        float total = 0f;
        float duration = 0.5f;

        // The hand sits 0.2 left of and 0.8 below piece 1's shuffled position.
        Vector2 newPos =
            new Vector2(TotorialPuzzle.Instance.piece[1].transform.position.x - 0.2f,
                TotorialPuzzle.Instance.piece[1].transform.position.y - 0.8f);

        goHandle_0.transform.position = newPos;
        goHandle_1.transform.position = newPos;
        goHandle_0.SetActive(true);
        goHandle_1.SetActive(false);

        // Hold the press pose for 0.5 s, then hand off to HandleStep_1; one full cycle of both
        // steps takes 3 s.
        while (true)
        {
            total += Time.deltaTime;

            if (total >= duration)
            {
                if (corTutorial != null)
                {
                    StopCoroutine(corTutorial);
                }

                corTutorial = StartCoroutine(HandleStep_1());

                break;
            }

            yield return null;
        }
    }

    IEnumerator HandleStep_1()
    {
        txtInfo.text = "Drag to correct Place.";

        float total = 0f;
        float duration = 2.5f;

        // Same offset, measured from piece 1's home, so the hand travels to where the piece
        // belongs.
        Vector2 newOriginPos =
            new Vector2(TotorialPuzzle.Instance.pieceOriginalPosition[1].x - 0.2f,
                TotorialPuzzle.Instance.pieceOriginalPosition[1].y - 0.8f);

        goHandle_0.SetActive(false);
        goHandle_1.SetActive(true);

        // Glides there over 2 s after 0.1 s; step 1 lasts 2.5 s before step 0 snaps the hand back
        // to the piece.
        goHandle_1.transform.DOMove(newOriginPos, 2f).SetDelay(0.1f);

        while (true)
        {
            total += Time.deltaTime;

            if (total >= duration)
            {
                if (corTutorial != null)
                {
                    StopCoroutine(corTutorial);
                }

                corTutorial = StartCoroutine(HandleStep_0());
                break;
            }

            yield return null;
        }
    }

    public void FirstPuzzleSuccessed()
    {
        if (isFirstMoved)
            return;

        // Stop the hand loop; "Nice!" follows at 0.1 s and HintUse at 1 s.
        StopCoroutine(corTutorial);

        isFirstMoved = true;
        goHandle_0.SetActive(false);
        goHandle_1.SetActive(false);
        SoundManager.Instance.PlayEffect("ui_puzzle_success");
        txtInfo.text = string.Empty;
        Invoke("TextAnim0", 0.1f);
        Invoke("HintUse", 1f);
    }

    public void TextAnim0()
    {
        txtInfo.GetComponent<RectTransform>().DOScale(0f, 0f);
        txtInfo.GetComponent<RectTransform>().DOScale(1f, 0.5f);
        txtInfo.text = "Nice!";
    }

    void HintUse()
    {
        // A space clears the prompt until TextAnim1 writes "Use Hint." 0.1 s later.
        txtInfo.text = " ";

        Invoke("TextAnim1", 0.1f);
        btnHint.interactable = true;
        Vector2 uiGoTest = new Vector2(2.3f, 4);
        uiGoHandle_0.gameObject.SetActive(true);
        uiGoHandle_1.gameObject.SetActive(false);

        if (corTutorial != null)
        {
            StopCoroutine(corTutorial);
        }

        // Start the blink loop, which swaps the two UI hand images every 0.5 s through
        // HintUseClickAnim_0 and _1.
        corTutorial = StartCoroutine(HintUseClickAnim_1());
    }

    public void TextAnim1()
    {
        txtInfo.GetComponent<RectTransform>().DOScale(0f, 0f);
        txtInfo.GetComponent<RectTransform>().DOScale(1f, 0.5f);
        txtInfo.text = "Use Hint.";
    }

    IEnumerator HintUseClickAnim_0()
    {
        float total = 0f;
        float duration = 0.5f;

        uiGoHandle_0.gameObject.SetActive(true);
        uiGoHandle_1.gameObject.SetActive(false);


        while (true)
        {
            total += Time.deltaTime;

            if (total >= duration)
            {
                if (corTutorial != null)
                {
                    StopCoroutine(corTutorial);
                }

                corTutorial = StartCoroutine(HintUseClickAnim_1());

                break;
            }

            yield return null;
        }
    }

    IEnumerator HintUseClickAnim_1()
    {
        float total = 0f;
        float duration = 0.5f;

        uiGoHandle_0.gameObject.SetActive(false);
        uiGoHandle_1.gameObject.SetActive(true);

        while (true)
        {
            total += Time.deltaTime;

            if (total >= duration)
            {
                if (corTutorial != null)
                {
                    StopCoroutine(corTutorial);
                }

                corTutorial = StartCoroutine(HintUseClickAnim_0());

                break;
            }

            yield return null;
        }
    }

    public void GetBtnHint()
    {
        // With no hints left the press does nothing.
        if (GameDataManager.Instance.hintNum <= 0) return;
        SoundManager.Instance.PlayEffect("ui_hint");

        if (corTutorial != null)
        {
            StopCoroutine(corTutorial);
        }

        txtInfo.text = " ";
        goHandle_0.SetActive(false);
        goHandle_1.SetActive(false);
        uiGoHandle_0.SetActive(false);
        uiGoHandle_1.SetActive(false);
        isSecondMoved = true;
        // Send the next misplaced piece home; see TotorialPuzzle.HintMove.
        TotorialPuzzle.Instance.HintMove();
        btnHint.GetComponent<RectTransform>().DOScale(1.2f, 0f);
        btnHint.GetComponent<RectTransform>().DOScale(1.0f, 0.5f).SetDelay(0.2f);
        // Spend one hint and persist the new count under "HintNum".
        GameDataManager.Instance.hintNum--;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("HintNum", GameDataManager.Instance.hintNum);
        txtHintCount.DOColor(Color.red, 0.1f);
        txtHintCount.DOColor(Color.white, 0.5f).SetDelay(0.2f);
        txtHintCount.text = GameDataManager.Instance.hintNum.ToString();
        // The button stays off until TextFinished re-enables it about 5.2 s later.
        btnHint.interactable = false;
        // Using the hint marks the tutorial finished, in memory and in ObscuredPrefs.
        GameDataManager.Instance.isTutorialFinished = true;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsTutorialFinished", true);
        // Prompt chain: "Great!" at 2.5 s, cleared at 5 s, "Start Puzzle!" at 5.2 s, text hidden
        // at 7.7 s.
        Invoke("UsedHint", 2.5f);
    }

    void UsedHint()
    {
        isSecondMoved = true;
        txtInfo.GetComponent<RectTransform>().DOScale(0f, 0f);
        txtInfo.GetComponent<RectTransform>().DOScale(1f, 0.5f);
        txtInfo.text = "Great!";
        Invoke("WaitASecond", 2.5f);
    }

    void WaitASecond()
    {
        txtInfo.text = string.Empty;
        Invoke("TextFinished", 0.2f);
    }

    void TextFinished()
    {
        btnHint.interactable = true;
        txtInfo.GetComponent<RectTransform>().DOScale(0f, 0f);
        txtInfo.GetComponent<RectTransform>().DOScale(1f, 0.5f);
        txtInfo.text = "Start Puzzle!";
        Invoke("TextRemove", 2.5f);
    }

    void TextRemove()
    {
        txtInfo.text = string.Empty;
        txtInfo.gameObject.SetActive(false);
    }

    public void SuccessPopup()
    {
        // Reached from TotorialPuzzle.UISuccessCall; records this step in memory and in
        // ObscuredPrefs.
        GameDataManager.Instance.isTutorialFirstStep = true;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsTutorialFirstStep", true);
        imgFade.gameObject.SetActive(true);
        // The overlay starts transparent and fades to 0.7 alpha from 0.1 s.
        imgFade.DOFade(0.0f, 0.0f);
        imgFade.DOFade(0.7f, 0.5f).SetDelay(0.1f);

        goPopup.SetActive(true);
        // The popup grows from zero with an overshoot after 0.3 s.
        goPopup.GetComponent<RectTransform>().localScale = Vector2.zero;

        goPopup.GetComponent<RectTransform>().DOScale(1.0f, 0.5f).SetDelay(0.3f).SetEase(Ease.OutBack);

        // Home stays disabled until GetBtnScreenShotClose runs.
        goBtnHome.GetComponent<Button>().interactable = false;
        txtSuccess.text = string.Empty;
        txtSuccess.gameObject.SetActive(true);
        btnHint.gameObject.SetActive(false);

        // Text chain: the screenshot prompt at 1 s, cleared at 3.5 s as the screenshot button
        // starts pulsing, "Click this button." at 3.7 s.
        Invoke("textSuccessAnim", 1f);
    }

    void textSuccessAnim()
    {
        txtSuccess.GetComponent<RectTransform>().DOScale(0f, 0f);
        txtSuccess.GetComponent<RectTransform>().DOScale(1f, 0.5f);
        txtSuccess.text = "You can take a ScreenShot.";

        Invoke("textSuccessAnim2", 2.5f);
    }

    void textSuccessAnim2()
    {
        txtSuccess.text = " ";
        Invoke("TextAnimg2", 0.2f);
        Vector3 punch = new Vector3(0.1f, 0.1f, 0.1f);
        // Loops forever (-1) until DOKill in GetBtnScreenShot or GetBtnScreenShotClose stops it.
        goBtnScreenShot.GetComponent<RectTransform>().DOPunchScale(punch, 1f, 1).SetLoops(-1, LoopType.Yoyo);
    }

    void TextAnimg2()
    {
        txtSuccess.GetComponent<RectTransform>().DOScale(0f, 0f);
        txtSuccess.GetComponent<RectTransform>().DOScale(1f, 0.5f);
        txtSuccess.text = "Click this button.";
    }

    public void GetBtnScreenShot()
    {
        // Hide the overlay, popup and success text and show the close control.
        imgFade.gameObject.SetActive(false);
        goPopup.SetActive(false);
        goScreenshotClose.SetActive(true);
        txtSuccess.gameObject.SetActive(false);
        // Kill the endless pulse and restore the normal scale.
        goBtnScreenShot.GetComponent<RectTransform>().DOKill();
        goBtnScreenShot.GetComponent<RectTransform>().DOScale(1f, 0f);
    }

    public void GetBtnScreenShotClose()
    {
        goScreenshotClose.SetActive(false);
        imgFade.gameObject.SetActive(true);
        goPopup.SetActive(true);
        // Only this path enables the home button, and the endless pulse moves from the screenshot
        // button to it.
        goBtnHome.GetComponent<Button>().interactable = true;
        goBtnScreenShot.GetComponent<RectTransform>().DOKill();
        goBtnScreenShot.GetComponent<RectTransform>().localScale = Vector2.one;
        Vector3 punch = new Vector3(0.1f, 0.1f, 0.1f);
        goBtnHome.GetComponent<RectTransform>().DOPunchScale(punch, 1f, 1).SetLoops(-1, LoopType.Yoyo);
    }

    public void GetBtnHomeTutorial()
    {
        // Leave the tutorial by loading the scene named "main".
        SceneManager.LoadScene("main");
    }
}
