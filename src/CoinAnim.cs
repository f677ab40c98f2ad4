/*
 * Tweens its RectTransform's anchored Y to -1000 over one second.
 */
using UnityEngine;
using DG.Tweening;

public class CoinAnim : MonoBehaviour
{

    void OnEnable()
    {
    }

    private void MoveAnim()
    {
        
        this.gameObject.GetComponent<RectTransform>().DOAnchorPosY(-1000, 1f);
    }
}
