/*
 * Moves the object left by moveSpped per frame while the player lives; past x -68.4 it wraps to x
 * 54, keeping its y.
 */
using UnityEngine;
using UnityEngine.UI;

public class BGMoveByTime : MonoBehaviour
{
    public float moveSpped;
    public Vector2 moveDir;

    void OnEnable()
    {
        moveDir = new Vector2(-1, 0);
        
    }
    void Update(){
        if(PlayerMove.Instance.isLive){
            transform.Translate(moveDir * moveSpped);
            if(transform.position.x<=-68.4f){
                Vector2 newPos = new Vector2(54f,transform.position.y);
                transform.position = newPos;
            }
        }
    }
}
