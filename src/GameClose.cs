/*
 * Fades out every puzzle piece and tints the camera background grey, then loads the "main" scene
 * after the 0.6-second camera tween ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameClose : MonoBehaviour {
	
    public void OnClickClose() {
        for (int i = 0; i < PuzzleManager.Instance.piece.Length; i++) {
            PuzzleManager.Instance.piece[i].GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);
        }
        Color bgColor = new Color (0.8f, 0.8f, 0.8f);
        Camera.main.DOColor(bgColor, 0.6f);

        // Invoke finds LoadMain by its string name, so renaming that method silently stops the
        // scene change.
        Invoke("LoadMain", 0.6f);
    }

    void LoadMain() {
        SceneManager.LoadScene ("main");
    }
}
