/*
 * Scrolls a background strip left by moveSpped each frame while the player lives, and jumps it
 * back to x 5, keeping its y, once it reaches x -17.
 */
using UnityEngine;
using UnityEngine.UI;

public class BGBottomOilMove : MonoBehaviour
{
    public float moveSpped;
    public Vector2 moveDir;

    void OnEnable()
    {
        moveDir = new Vector2(-1, 0);

    }
    void Update()
    {
        if (PlayerMove.Instance.isLive)
        {
            transform.Translate(moveDir * moveSpped);
            if (transform.position.x <= -17)
            {
                Vector2 newPos = new Vector2(5, transform.position.y);
                transform.position = newPos;
            }
        }
        if(transform.position.x == -58.9f){
            transform.position = new Vector2(63.45f,0);
        }
        }
}
