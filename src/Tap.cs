/*
 * Forwards a touch event to the player's jump handler.
 */
using UnityEngine;
using DG.Tweening; 

public class Tap : MonoBehaviour
{
    public void GetOnTouch()
    {
        PlayerMove.Instance.OnClickToJump();
    }
}
