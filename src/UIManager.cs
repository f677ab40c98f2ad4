/*
 * Builds and drives the main menu screen: on enable it reads progress from GameDataManager, fills
 * the puzzle and gallery grids with cloned buttons, places the tabs, and may show an interstitial
 * ad. The four tab methods slide whichever panel sits at x 0 off screen and slide their own panel
 * in, locking the bottom buttons until the tween ends. Stage unlocking spends a key, saves it and
 * the open flag through ObscuredPrefs, fades a curtain and loads the game scene after a delay.
 * Sound toggles, gallery previews, loading and fail overlays and key/hint counter animations share
 * the same Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIManager : MonoBehaviour {

	/// <summary>
	/// Set only by the first UIManager whose OnEnable runs while it is null; later instances leave
	/// it pointing at the first.
	/// </summary>
	public static UIManager Instance;

	public GameObject goTopUIGroup;
	public Text txtKeyCount;
	public Text txtHintCount;
	public GameObject goHintIcon;
	public GameObject goFadeCurtain;
	public GameObject goPopUpToStageIn;
	public GameObject goPopUpBG;
	public Text txtPuzzleOpen;
	public GameObject goUICanvas;
	public GameObject goUITopGroup;
	public GameObject goGalleryCloseBtn;
	public Button btnBasic;
	public Button btnBasicEmpty;
	public Button btnToGallery;
	/// <summary>
	/// The array length sets how many stages the menu shows; PuzzleTabSetting overwrites every slot
	/// with a new clone of btnBasic.
	/// </summary>
	public Button[] stageBtn;
	/// <summary>
	/// Starts as the per-stage image prefabs; PuzzleTabSetting replaces each entry with a scene
	/// instance, and later clones in GallerySetting and StageOpenPopup are copied from those
	/// instances.
	/// </summary>
	public GameObject[] btnImage;
	public GameObject goStageBtnCoverForLock;
	/// <summary>
	/// Only slots of completed stages receive a button; the other entries keep whatever they held
	/// before.
	/// </summary>
	public Button[] galleryBtn;
	public GameObject[] galleryImg;
	public GameObject stageScrollContentsArea;
	public GameObject galleryScrollContentArea;
	public RectTransform rtPuzzleContent;
	public RectTransform rtGalleryContent;
	public GameObject puzzleTab;
	public GameObject galleryTab;
	public GameObject storeTab;
	public GameObject settingTab;
	/// <summary>
	/// Holds the puzzle instance shown by GalleryOpen; SettingOn and GalleryOpen drop the reference
	/// without destroying the object.
	/// </summary>
	public GameObject goPreviewPrefab;
	public GameObject goPreviewParent;
	public RectTransform rtBottomUIGroup;
	public Button btnSetting;
	public Button btnPuzzle;
	public Button btnGallery;
	public Button btnStore;
	public GameObject goGDPR;
	public GameObject goLoading;
	public GameObject goFail;

	/// <summary>
	/// Local copy of the persisted "AdCount" value, only meaningful inside ShowInterAd.
	/// </summary>
	private int adCount;

	public GameObject goPreviewImage;
	public GameObject goSoundOn, goSoundOff;
	public GameObject goBGMOn, goBGMOff;

	void OnEnable() {
		if(Instance == null) {
			Instance = this;
		}
		
		// The gallery close button is shown only by GalleryOpen, so it starts hidden each time the
		// menu is enabled.
		if(goGalleryCloseBtn.activeSelf == true) {
			goGalleryCloseBtn.SetActive(false);
		}

		// SettingOn runs before ShowInterAd, so the grids and tabs are built before any ad
		// appears.
		SettingOn(); //최초 설정
		ShowInterAd();
	}

	/// <summary>
	/// Counts menu entries across sessions: starting from 0 the stored value goes 1, 2, 3, then at
	/// 4 an ad is shown and it drops to 2, so later ads come on every second entry (3, then 4
	/// again).
	/// </summary>
	void ShowInterAd() {
		if (GameDataManager.Instance.isAdsFreeMode == true)
			return;

		adCount = ObscuredPrefs.GetInt("AdCount", 0);
		adCount++;

		if (adCount >= 4) {
			AdmobTest.Instance.ShowInterstitialAd();
			adCount = 2;
		}

		ObscuredPrefs.SetInt("AdCount", adCount);
	}

	/// <summary>
	/// Sets up the whole menu in a fixed order; PuzzleTabSetting must run before GallerySetting
	/// because the gallery clones the btnImage instances that PuzzleTabSetting creates.
	/// </summary>
	public void SettingOn() {
		if(GameDataManager.Instance.isAdsFreeMode == false) {
			// The bottom group sits at y -150 with ads enabled and lower, at y -307, in ads-free
			// mode; only y changes.
			rtBottomUIGroup.anchoredPosition = new Vector3(rtBottomUIGroup.anchoredPosition.x, -150);
		}
		else {
			rtBottomUIGroup.anchoredPosition = new Vector3(rtBottomUIGroup.anchoredPosition.x, -307);
		}		

		if(GameDataManager.Instance.isGDPRAgree) {
			goGDPR.SetActive(false);
		}
		else {
			goGDPR.SetActive(true);
		}

		goPreviewPrefab = null; //미리보기 비운다.
		SoundManager.Instance.StopBGM(false, 1f); //지금나오는 bgm끈다. 게임 다시 시작시.

		//오픈실패 창들 닫는다.
		goLoading.SetActive(false);
		goFail.SetActive(false);		

        SettingKeyAndHintCount();
        PuzzleTabSetting(); //퍼즐탭 관련 설정.
		GallerySetting(); //갤러리탭 관련 설정.
		StoreSetting(); //스토어탭 관련 설정.
		SettingSound(); //사운드 세팅
		// PuzzleTabOn returns early during the tutorial steps it blocks, so the puzzle tab is not
		// slid in then.
		PuzzleTabOn(); //게임/설정적용 끝나면 퍼즐탭 띄운다.
	}

	public void SettingKeyAndHintCount() {
		txtKeyCount.text = GameDataManager.Instance.keyNum.ToString();
		txtHintCount.text = GameDataManager.Instance.hintNum.ToString();
	}

	/// <summary>
	/// Parking the store at x 1500 keeps the tab methods' x == 0 checks from treating it as the
	/// visible panel.
	/// </summary>
	void StoreSetting() {
		storeTab.GetComponent<RectTransform>().localPosition = new Vector2(1500, 0);
		storeTab.SetActive(false);
	}

	/// <summary>
	/// 퍼즐스테이지 최초 설정.
	/// </summary>
	void PuzzleTabSetting() {

		// For each stage: clone the basic button into the grid, clone its image as a child scaled
		// to 0.8 and centred, and give BtnToGame the stage index.
		for (int i = 0; i < stageBtn.Length; i++) {
			stageBtn[i] = Instantiate(btnBasic) as Button;
			stageBtn[i].GetComponent<RectTransform>().SetParent(stageScrollContentsArea.transform);

			btnImage[i] = Instantiate(btnImage[i]) as GameObject;
			btnImage[i].transform.SetParent(stageBtn[i].transform);
			btnImage[i].GetComponent<RectTransform>().localPosition = Vector2.zero;
			btnImage[i].GetComponent<RectTransform>().localScale = Vector2.one * 0.8f;

			stageBtn[i].GetComponent<BtnToGame>().Index = (i);			

		}
		// Padding runs first, then lock covers and height, so the grid is complete before its
		// content size is set.
		PuzzleTabEmptySpaceFillIn(); //빈 공간 더 주어서 마지막것이 스크롤에서 떨어지도록.
		CoverLockSetting();
		ContentHeightSetting();
		// Resets the scroll content's world position to the origin after resizing.
		rtPuzzleContent.position = Vector2.zero;
	}

	void CoverLockSetting() {
		
		for (int i = 0; i < stageBtn.Length; i++) {
			
			// GameDataManager.stageOpen must have at least stageBtn.Length entries; each closed
			// stage gets a cover clone centred on its button.
			if(GameDataManager.Instance.stageOpen[i] == false) {
				GameObject goBtnCover = null;

				goBtnCover = Instantiate(goStageBtnCoverForLock) as GameObject;
				goBtnCover.GetComponent<RectTransform>().SetParent(stageBtn[i].transform);
				goBtnCover.GetComponent<RectTransform>().localPosition = Vector2.zero;
			}
		}
	}

	void GallerySetting() {
		for (int i = 0; i < stageBtn.Length; i++) {
			// Loops over stageBtn.Length but reads isSuccessed, so isSuccessed needs at least that
			// many entries; only completed stages get a gallery button with BtnToGallery.index
			// set.
			if (GameDataManager.Instance.isSuccessed[i] == true) {
				galleryBtn[i] = Instantiate(btnToGallery) as Button;
				galleryBtn[i].transform.SetParent(galleryScrollContentArea.transform);

				galleryImg[i] = Instantiate(btnImage[i]) as GameObject;
				galleryImg[i].transform.SetParent(galleryBtn[i].transform);
				galleryImg[i].transform.localPosition = Vector2.zero;
				galleryImg[i].GetComponent<RectTransform>().localScale = Vector2.one * 0.8f;

				galleryBtn[i].GetComponent<BtnToGallery>().index = (i);
			}

		}
		GalleryTapEmptySpaceFillIn(); //빈 공간 더 주어서 마지막것이 스크롤에서 떨어지도록.		
		rtGalleryContent.position = Vector2.zero;
	}

	void PuzzleTabEmptySpaceFillIn() {
		// Pads the four-column grid: with 10 stages, 10 % 4 = 2 gives i = 2, and the j <= i loop
		// adds three empty buttons; a multiple of four gives i = 4 and adds none.
		int i = 4 - stageBtn.Length % 4;

		if (i == 4)
			return;

		for (int j = 0; j <= i; j++) {
			Button btnEmpty = Instantiate(btnBasicEmpty) as Button;
			btnEmpty.transform.SetParent(stageScrollContentsArea.transform);
		}
	}

	void GalleryTapEmptySpaceFillIn() {
		int galleryArrayLenth = 0;
		for (int j = 0; j < GameDataManager.Instance.isSuccessed.Length; j++) {
			if (GameDataManager.Instance.isSuccessed[j])
				galleryArrayLenth++;
		}

		// Same padding rule as the puzzle tab, but counted over every isSuccessed entry: 5
		// completed gives i = 3 and four placeholders, 8 completed gives i = 4 and none.
		int i = 4 - galleryArrayLenth % 4;

		if (i == 4)
			return;

		for (int j = 0; j <= i; j++) {
			Button btnEmpty = Instantiate(btnBasicEmpty) as Button;
			btnEmpty.transform.SetParent(galleryScrollContentArea.transform);
		}
	}

	/// <summary>
	/// Called from PuzzleTabSetting, yet also sizes the gallery content, counting completions
	/// straight from isSuccessed rather than from created buttons.
	/// </summary>
	void ContentHeightSetting() {
		float puzzleContentHeight, galleryContentHeight;
		int galleryRow = 1;
		int galleryCount = 0;

		for (int i = 0; i < GameDataManager.Instance.isSuccessed.Length; i++) {
			if (GameDataManager.Instance.isSuccessed[i])
				galleryCount++;

			// galleryRow starts at 1 and grows for each full group of four; a zero remainder then
			// removes the empty last row: 5 completed gives 2 rows, 8 gives 2, 0 gives 0.
			if (galleryCount >= 4) {
				galleryRow++;
				galleryCount = 0;
			}
		}

		if (galleryCount == 0)
			galleryRow--;

		// Both content heights use the puzzle grid's GridLayoutGroup cell size, spacing and
		// padding, so the gallery grid is assumed to share that layout.
		float fGridCellFullHeight = stageScrollContentsArea.GetComponent<GridLayoutGroup>().cellSize.y + stageScrollContentsArea.GetComponent<GridLayoutGroup>().spacing.y; //기본 퍼즐 한개 상하 높이 합

		// (Length + 3) / 4 is integer ceiling division: 10 stages gives 13 / 4 = 3 rows; vertical
		// padding is weighted by 1.5 and 120 extra units are added.
		puzzleContentHeight = (stageBtn.Length + 3) / 4 * fGridCellFullHeight + (stageScrollContentsArea.GetComponent<GridLayoutGroup>().padding.top + stageScrollContentsArea.GetComponent<GridLayoutGroup>().padding.bottom) * 1.5f + 120;
		rtPuzzleContent.sizeDelta = new Vector2(rtPuzzleContent.sizeDelta.x, puzzleContentHeight);

		galleryContentHeight = galleryRow * fGridCellFullHeight + (stageScrollContentsArea.GetComponent<GridLayoutGroup>().padding.top + stageScrollContentsArea.GetComponent<GridLayoutGroup>().padding.bottom) * 1.5f + 120;
		rtGalleryContent.sizeDelta = new Vector2(rtGalleryContent.sizeDelta.x, galleryContentHeight);
	}

	/// <summary>
	/// Disables all four tab buttons so a tab cannot be requested while a slide tween is running;
	/// each tab method re-enables them when its incoming panel reaches x 0.
	/// </summary>
	void LockButton() {
		btnSetting.interactable = false;
		btnPuzzle.interactable = false;
		btnGallery.interactable = false;
		btnStore.interactable = false;
	}

	void UnlockButton() {
		btnSetting.interactable = true;
		btnPuzzle.interactable = true;
		btnGallery.interactable = true;
		btnStore.interactable = true;
	}

	public void SettingTabOn() {
		// While TutorialUI exists, this tab is blocked whenever the first tutorial step is done
		// and the third is not, whatever the second step's state.
		if (TutorialUI.Instance != null) {
			if ((GameDataManager.Instance.isTutorialFirstStep == true && GameDataManager.Instance.isTutorialSecondStep == false && GameDataManager.Instance.isTutorialThirdStep == false)
				 || (GameDataManager.Instance.isTutorialFirstStep == true && GameDataManager.Instance.isTutorialSecondStep == true && GameDataManager.Instance.isTutorialThirdStep == false))
				return;
		}

		SoundManager.Instance.PlayEffect("menu");
		LockButton();

        // The panel at x 0 is the visible one; it slides right to 1500 and deactivates when done,
        // while the settings panel is first placed at -1500 so it enters from the left.
        if (puzzleTab.GetComponent<RectTransform>().localPosition.x == 0) {
			settingTab.GetComponent<RectTransform>().localPosition = new Vector2(-1500, 0); //혹시모르니 왼쪽에 배치시키고.
			btnPuzzle.image.DOFade(1, 0.2f);
			puzzleTab.GetComponent<RectTransform>().DOAnchorPosX(1500, 0.5f).OnComplete(() => puzzleTab.SetActive(false));
		}

		if(galleryTab.GetComponent<RectTransform>().localPosition.x == 0) {
			settingTab.GetComponent<RectTransform>().localPosition = new Vector2(-1500, 0); //혹시모르니 왼쪽에 배치시키고.
			btnGallery.image.DOFade(1, 0.2f);
			galleryTab.GetComponent<RectTransform>().DOAnchorPosX(1500, 0.5f).OnComplete(() => galleryTab.SetActive(false));
		}

		if (storeTab.GetComponent<RectTransform>().localPosition.x == 0) {
			settingTab.GetComponent<RectTransform>().localPosition = new Vector2(-1500, 0); //혹시모르니 왼쪽에 배치시키고.
			btnStore.image.DOFade(1, 0.2f);
			storeTab.GetComponent<RectTransform>().DOAnchorPosX(1500, 0.5f).OnComplete(() => storeTab.SetActive(false));
		}

		// Half alpha marks the selected tab button; the outgoing tab's button is faded back to
		// full alpha above.
		btnSetting.image.DOFade(0.5f, 0.2f);
		settingTab.SetActive(true);

		// The incoming slide takes 0.25 s while outgoing panels take 0.5 s, so buttons unlock
		// before the old panel finishes leaving.
		settingTab.GetComponent<RectTransform>().DOAnchorPosX(0, 0.25f).OnComplete(UnlockButton);
	}

	public void PuzzleTabOn() {
		if (TutorialUI.Instance != null) {
			if ((GameDataManager.Instance.isTutorialFirstStep == true && GameDataManager.Instance.isTutorialSecondStep == false && GameDataManager.Instance.isTutorialThirdStep == false)
				 || (GameDataManager.Instance.isTutorialFirstStep == true && GameDataManager.Instance.isTutorialSecondStep == true && GameDataManager.Instance.isTutorialThirdStep == false))
				return;
		}

		SoundManager.Instance.PlayEffect("menu");
		LockButton();

		// The settings panel leaves to the left, so the puzzle panel enters from the right;
		// gallery or store leaving to the right makes it enter from the left.
		if (settingTab.GetComponent<RectTransform>().localPosition.x == 0) {
			puzzleTab.GetComponent<RectTransform>().localPosition = new Vector2(1500, 0);
			btnSetting.image.DOFade(1, 0.2f);
			settingTab.GetComponent<RectTransform>().DOAnchorPosX(-1500, 0.5f).OnComplete(() => settingTab.SetActive(false));
		}

		if (galleryTab.GetComponent<RectTransform>().localPosition.x == 0) {
			puzzleTab.GetComponent<RectTransform>().localPosition = new Vector2(-1500, 0); //혹시모르니 왼쪽에 배치시키고.
			btnGallery.image.DOFade(1, 0.2f);
			galleryTab.GetComponent<RectTransform>().DOAnchorPosX(1500, 0.5f).OnComplete(() => galleryTab.SetActive(false));
		}

		if (storeTab.GetComponent<RectTransform>().localPosition.x == 0) {
			puzzleTab.GetComponent<RectTransform>().localPosition = new Vector2(-1500, 0); //혹시모르니 왼쪽에 배치시키고.
			btnStore.image.DOFade(1, 0.2f);
			storeTab.GetComponent<RectTransform>().DOAnchorPosX(1500, 0.5f).OnComplete(() => storeTab.SetActive(false));
		}

		btnPuzzle.image.DOFade(0.5f, 0.2f);
		puzzleTab.SetActive(true);

		puzzleTab.GetComponent<RectTransform>().DOAnchorPosX(0, 0.25f).OnComplete(UnlockButton);
	}

	public void GalleryTabOn() {
		// Opposite gating to StoreOn: blocked after steps one and two, while after step one alone
		// the tutorial is told the gallery button was pressed and the tab opens.
		if (TutorialUI.Instance != null) {
			if (GameDataManager.Instance.isTutorialFirstStep == true && GameDataManager.Instance.isTutorialSecondStep == true && GameDataManager.Instance.isTutorialThirdStep == false) {
				return;
			}
			if (GameDataManager.Instance.isTutorialFirstStep == true && GameDataManager.Instance.isTutorialSecondStep == false && GameDataManager.Instance.isTutorialThirdStep == false) {
				TutorialUI.Instance.GetBtnGallery();
			}
		}

		SoundManager.Instance.PlayEffect("menu");
		LockButton();

		if (settingTab.GetComponent<RectTransform>().localPosition.x == 0) {
			galleryTab.GetComponent<RectTransform>().localPosition = new Vector2(1500, 0);
			btnSetting.image.DOFade(1, 0.2f);
			settingTab.GetComponent<RectTransform>().DOAnchorPosX(-1500, 0.5f).OnComplete(() => settingTab.SetActive(false));
		}

		if (puzzleTab.GetComponent<RectTransform>().localPosition.x == 0) {
			galleryTab.GetComponent<RectTransform>().localPosition = new Vector2(1500, 0);
			btnPuzzle.image.DOFade(1, 0.2f);
			puzzleTab.GetComponent<RectTransform>().DOAnchorPosX(-1500, 0.5f).OnComplete(() => puzzleTab.SetActive(false));
		}

		if (storeTab.GetComponent<RectTransform>().localPosition.x == 0) {
			Debug.Log("Now Store Opend, it will be closed");
			galleryTab.GetComponent<RectTransform>().localPosition = new Vector2(-1500, 0); //혹시모르니 왼쪽에 배치시키고.
			btnStore.image.DOFade(1, 0.2f);
			storeTab.GetComponent<RectTransform>().DOAnchorPosX(1500, 0.5f).OnComplete(() => storeTab.SetActive(false));
		}

		btnGallery.image.DOFade(0.5f, 0.2f);
		galleryTab.SetActive(true);

		galleryTab.GetComponent<RectTransform>().DOAnchorPosX(0, 0.25f).OnComplete(UnlockButton);
	}

	public void StoreOn() {
		// Blocked when only the first tutorial step is done; after steps one and two,
		// TutorialUI.ThirdInapp runs and the store still opens.
		if (TutorialUI.Instance != null) {
			if (GameDataManager.Instance.isTutorialFirstStep == true && GameDataManager.Instance.isTutorialSecondStep == false && GameDataManager.Instance.isTutorialThirdStep == false) {
				return;
			}
			if (GameDataManager.Instance.isTutorialFirstStep == true && GameDataManager.Instance.isTutorialSecondStep == true && GameDataManager.Instance.isTutorialThirdStep == false) {
				TutorialUI.Instance.ThirdInapp();
			}
		}

		SoundManager.Instance.PlayEffect("menu");
		LockButton();

		// The store always enters from the right because every other panel leaves to the left
		// here.
		if (puzzleTab.GetComponent<RectTransform>().localPosition.x == 0) {
			storeTab.GetComponent<RectTransform>().localPosition = new Vector2(1500, 0);
			btnPuzzle.image.DOFade(1, 0.2f);
			puzzleTab.GetComponent<RectTransform>().DOAnchorPosX(-1500, 0.5f).OnComplete(() => puzzleTab.SetActive(false));
		}

		if (galleryTab.GetComponent<RectTransform>().localPosition.x == 0) {
			storeTab.GetComponent<RectTransform>().localPosition = new Vector2(1500, 0);
			btnGallery.image.DOFade(1, 0.2f);
			galleryTab.GetComponent<RectTransform>().DOAnchorPosX(-1500, 0.5f).OnComplete(() => galleryTab.SetActive(false));
		}

		if (settingTab.GetComponent<RectTransform>().localPosition.x == 0) {
			storeTab.GetComponent<RectTransform>().localPosition = new Vector2(1500, 0);
			btnSetting.image.DOFade(1, 0.2f);
			settingTab.GetComponent<RectTransform>().DOAnchorPosX(-1500, 0.5f).OnComplete(() => settingTab.SetActive(false));
		}

		btnStore.image.DOFade(0.5f, 0.2f);
		storeTab.SetActive(true);

		storeTab.GetComponent<RectTransform>().DOAnchorPosX(0, 0.25f).OnComplete(UnlockButton);
	}

	/// <summary>
	/// 갤러리에서 구해서 만든 퍼즐들을 톱니물림으로 가운데팝업으로 띄워줌.
	/// </summary>
	public void GalleryOpen(int i) {
		SoundManager.Instance.PlayEffect("ui_popup_open");
		// index selects both the background colour and the puzzle prefab, so colorPuzzleBG and
		// goPuzzlePrefab must have an entry for it.
		int index = i;
		if (goGalleryCloseBtn.activeSelf == false)
			goGalleryCloseBtn.SetActive(true);

        // Hides the canvas and top group; QuickUION restores them and tints the camera back to
        // white.
        QuickUIOFF(); //상하 UI 닫는다.

		Color bgColor = GameDataManager.Instance.colorPuzzleBG[index];
		Camera.main.DOColor(bgColor, 0.5f); //미리보는 중 배경색 바꿔줌.

		goPreviewPrefab = null;

		Vector3 position = Vector3.zero;
		// The preview is spawned at the world origin and gets a fresh PuzzleManager that only runs
		// the gallery piece animation.
		goPreviewPrefab = Instantiate(GameDataManager.Instance.goPuzzlePrefab[index], position, Quaternion.identity) as GameObject;
		goPreviewPrefab.AddComponent<PuzzleManager>();
		goPreviewPrefab.GetComponent<PuzzleManager>().PieceAnimationForGallery();		

		goTopUIGroup.SetActive(false);
	}	

	public void UIUpadate() {
		SettingKeyAndHintCount();	
	}

	public void KeyUpdateAnimation() {
		// DOKill stops a previous pulse and the scale is reset to 1, so repeated calls restart the
		// 1.2-then-1 pulse instead of stacking.
		txtKeyCount.transform.DOKill();
		txtKeyCount.transform.localScale = Vector3.one;
		txtKeyCount.transform.DOScale(1.2f, 0.1f);
		txtKeyCount.transform.DOScale(1, 1).SetDelay(0.1f);		
	}

	public void HintUpdateAnimation() {
		txtHintCount.transform.DOKill();
		txtHintCount.transform.localScale = Vector3.one;
		goHintIcon.GetComponent<Image>().DOKill();

		Color color_1 = new Color(1, 0.8f, 0);
		Color color_2 = new Color(1, 1, 1);
		// The icon tints to color_1 over 0.2 s, then back to white over 1 s starting 0.3 s in,
		// while the hint count pulses in scale.
		goHintIcon.GetComponent<Image>().DOColor(color_1, 0.2f);
		goHintIcon.GetComponent<Image>().DOColor(color_2, 1).SetDelay(0.3f);

		txtHintCount.transform.DOScale(1.2f, 0.1f);
		txtHintCount.transform.DOScale(1, 1).SetDelay(0.1f);
	}

	public void StageOpenPopup(int idx) {
		SoundManager.Instance.PlayEffect("ui_popup_open");
		int index = idx;

		goPopUpToStageIn.SetActive(true);
				
		if (goFadeCurtain.activeSelf == false)
			goFadeCurtain.SetActive(true);

		// DOFade with duration 0 sets alpha to 0 first, so the curtain always fades from clear to
		// 0.75 over 0.5 s.
		goFadeCurtain.GetComponent<Image>().DOFade(0, 0);
		goFadeCurtain.GetComponent<Image>().DOFade(0.75f, 0.5f);

		txtPuzzleOpen.text = "Puzzle " + index;

		// The preview is a copy of btnImage[idx] that grows from 0 to 1.2 after a 0.1 s delay;
		// GetBtnStagePopupClose destroys it.
		goPreviewImage = Instantiate(btnImage[index]) as GameObject;
        goPreviewImage.GetComponent<Transform>().SetParent(goPreviewParent.transform);
        goPreviewImage.GetComponent<RectTransform>().localScale = Vector2.zero;
		goPreviewImage.GetComponent<RectTransform>().localPosition = Vector2.zero;
		goPreviewImage.GetComponent<RectTransform>().DOScale(1.2f, 0.3f).SetDelay(0.1f);

		goPopUpBG.GetComponent<RectTransform>().localScale = Vector3.zero;
		goPopUpBG.GetComponent<RectTransform>().DOScale(1, 0.5f).SetEase(Ease.OutBack);

 		// Moving the key count under the curtain keeps it visible over the dimmed screen;
 		// GetBtnStagePopupClose moves it back under goTopUIGroup.
 		txtKeyCount.transform.parent = goFadeCurtain.transform;
	}

	public void GetBtnStagePopupClose() {
		SoundManager.Instance.PlayEffect("btn");
		goPreviewImage.GetComponent<RectTransform>().DOScale(0, 0.2f);
		// The 0.2 s destroy delay matches the shrink tween so the preview vanishes only after it
		// reaches scale 0.
		Destroy(goPreviewImage, 0.2f);
		goFadeCurtain.GetComponent<Image>().DOFade(0, 0.3f).OnComplete(() => goFadeCurtain.SetActive(false));
		goPopUpBG.GetComponent<RectTransform>().DOScale(0, 0.3f).OnComplete(() => goPopUpToStageIn.SetActive(false));

		txtKeyCount.transform.parent = goTopUIGroup.transform;
	}

	public void GetBtnStagePopupOpen() {
		// The stage opened is GameDataManager.loadGameIndex, not the idx given to StageOpenPopup,
		// so it has to refer to the same stage before this button is pressed.
		if (GameDataManager.Instance.keyNum >= 1) {
			GameDataManager.Instance.keyNum--;
			ObscuredPrefs.SetInt("Key", GameDataManager.Instance.keyNum);
			GameDataManager.Instance.stageOpen[GameDataManager.Instance.loadGameIndex] = true;
			// The save key is "Open" plus the index, e.g. "Open3" for stage 3, stored next to the
			// decremented "Key" count.
			string stageName = "Open" + GameDataManager.Instance.loadGameIndex;
			ObscuredPrefs.SetBool(stageName, GameDataManager.Instance.stageOpen[GameDataManager.Instance.loadGameIndex]);

			//가운데 팝업 퍼즐 위치조정.
			goPreviewImage.GetComponent<RectTransform>().DOAnchorPosY(0, 0.5f);

			//스캐일 조절
			goPreviewImage.GetComponent<RectTransform>().DOScale(2, 0.5f);
			goPreviewImage.GetComponent<Image>().DOFade(0, 0.5f);
			UIUpadate();
			StageOpenAnimation();
		}
		else {
			SoundManager.Instance.PlayEffect("ui_error");
			txtKeyCount.GetComponent<RectTransform>().DOScale(1.3f, 0.1f);
			txtKeyCount.GetComponent<RectTransform>().DOScale(1, 0.7f).SetDelay(0.2f);
			Color initColor = txtKeyCount.color;
			txtKeyCount.color = Color.red;
			txtKeyCount.DOColor(initColor, 1);

			// Invoke looks the method up by name, so renaming StoreOn silently stops the store
			// from opening one second after a failed unlock.
			Invoke("StoreOn", 1);
		}		
	}

	void StageOpenAnimation() {
		SoundManager.Instance.PlayEffect("ui_key_enter");
		KeyUpdateAnimation(); //키개수 애니션 
		
		// The curtain reaches full opacity at 1 s, the same time GameSceneLoad is invoked, so the
		// scene switch happens behind an opaque screen.
		goFadeCurtain.GetComponent<Image>().DOFade(1.0f, 1.0f);
		goPopUpBG.GetComponent<RectTransform>().DOScale(0, 0.5f);

		Invoke("GameSceneLoad", 1.0f);
	}

    /// <summary>
    /// 상하단 UI 활성화
    /// </summary>
    public void QuickUION()
    {
		Camera.main.DOColor(Color.white, 0.2f);
        goUICanvas.SetActive(true);
        goTopUIGroup.SetActive(true);
        goUITopGroup.SetActive(true);
    }

    public void QuickUIOFF()
    {
        goUICanvas.SetActive(false);
        goUITopGroup.SetActive(false);
    }

	public void UIEXIT() {
		// Shrinks and fades the button of the stage at loadGameIndex before the curtain covers the
		// screen and the game scene loads one second later.
		stageBtn[GameDataManager.Instance.loadGameIndex].GetComponent<Transform>().DOScale(0, 0.3f);
		stageBtn[GameDataManager.Instance.loadGameIndex].GetComponent<Image>().DOFade(0, 0.3f);

		if (goFadeCurtain.activeSelf == false)
			goFadeCurtain.SetActive(true);

		goFadeCurtain.GetComponent<Image>().DOFade(0, 0);
		goFadeCurtain.GetComponent<Image>().DOFade(1.0f, 1.0f);

		Invoke("GameSceneLoad", 1.0f);
	}

	void GameSceneLoad() {
		SceneManager.LoadScene("game");
	}

	/// <summary>
	/// Shows exactly one of each on/off icon pair to match SoundManager's flags, then saves both
	/// flags as "EffectOn" and "BGMOn".
	/// </summary>
	void SettingSound() {
		if(SoundManager.Instance.isEffectOn == true) {
			goSoundOn.SetActive(true);
			goSoundOff.SetActive(false);
		}
		else {
			goSoundOff.SetActive(true);
			goSoundOn.SetActive(false);
		}

		if (SoundManager.Instance.isBGMOn == true) {
			goBGMOn.SetActive(true);
			goBGMOff.SetActive(false);
		}
		else {
			goBGMOff.SetActive(true);
			goBGMOn.SetActive(false);
		}

		ObscuredPrefs.SetBool("EffectOn", SoundManager.Instance.isEffectOn);
		ObscuredPrefs.SetBool("BGMOn", SoundManager.Instance.isBGMOn);
	}

	/// <summary>
	/// The On button is the one shown while effects are on, so pressing it turns effects off; the
	/// click sound plays before the flag changes.
	/// </summary>
	public void GetBtnSoundOn() {
		SoundManager.Instance.PlayEffect("btn");
		SoundManager.Instance.isEffectOn = false;
		SettingSound();
	}

	public void GetBtnSoundOff() {
		SoundManager.Instance.PlayEffect("btn");
		SoundManager.Instance.isEffectOn = true;
		SettingSound();
	}

	public void GetBtnBGMOn() {
		SoundManager.Instance.PlayEffect("btn");
		SoundManager.Instance.isBGMOn = false;
		SettingSound();
	}

	public void GetBtnBGMOff() {
		SoundManager.Instance.PlayEffect("btn");
		SoundManager.Instance.isBGMOn = true;
		SettingSound();
	}

	/// <summary>
	/// Spends a key and opens stage 0 under "Open0", then loads the TutorialGame scene after one
	/// second, with no check on the current key count.
	/// </summary>
	public void GetBtnTutorialStageIn() {
		GameDataManager.Instance.keyNum--;
		ObscuredPrefs.SetInt("Key", GameDataManager.Instance.keyNum);
		GameDataManager.Instance.stageOpen[0] = true;
		string stageName = "Open" + 0;
		ObscuredPrefs.SetBool(stageName, GameDataManager.Instance.stageOpen[0]);
		KeyUpdateAnimation();

		Invoke("LoadTutorial", 1.0f);
	}

	void LoadTutorial() {
		SceneManager.LoadScene("TutorialGame");
	}

	/// <summary>
	/// Only sets the in-memory flag; the bottom UI offset and the ad skip change the next time
	/// SettingOn and ShowInterAd run.
	/// </summary>
	public void isAdsFreeMosdfa() {
		GameDataManager.Instance.isAdsFreeMode = true;
	}

	public void ScreenLock() {
		goLoading.SetActive(true);
	}

	public void ScreenUnlock() {
		goLoading.SetActive(false);
	}

	public void FailPopup() {
		goFail.SetActive(true);
	}

	/// <summary>
	/// Also hides the loading overlay so the screen is not left blocked after the fail popup
	/// closes.
	/// </summary>
	public void GetBtnFailPopupClose() {
		goFail.SetActive(false);
		if (goLoading.activeSelf == true) {
			goLoading.SetActive(false);
		}
	}

	public void GetBtnRate() {
		// Opens the app's store listing through Application.OpenURL.
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.sept.tangtangram");
	}
}
