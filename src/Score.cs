/*
 * Adds one point for each full second the player lives after the run starts, and drops the
 * leftover fraction, so 1.02 s of frames gives one point and the count restarts from 0.
 */
using UnityEngine;
using DG.Tweening;

public class Score : MonoBehaviour
{
    float total = 0;
    void OnEnable()
    {
        Init();
    }
    void Init(){
        total = 0;
    }
    void Update(){
        if(GameManager.Instance.gameStart){
            if(PlayerMove.Instance.isLive){
                total += Time.deltaTime;
                if(total >=1){
                    UIManager.Instance.score +=1;
                    UIManager.Instance.UIUpadate();
                    total = 0;
                }
            }
        }
    }
}
