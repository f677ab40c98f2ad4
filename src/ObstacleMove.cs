/*
 * Slides a pooled obstacle in from off-screen, moves it left while the player lives, and
 * deactivates it past x -4 so the pooled object can be reused.
 */
using UnityEngine;
using DG.Tweening;

using EZObjectPools;

public class ObstacleMove : MonoBehaviour
{
    Vector2 moveDir;
    public float moveSpeed = 0.045f;

    void OnEnable()
    {
        // Translate works in local space, so the flipped piece's +x still points left in the
        // world.
        if (transform.eulerAngles.z == 180)
        {
            moveDir = new Vector2(1, 0);
        }
        if (transform.eulerAngles.z == 0)
        {
            moveDir = new Vector2(-1, 0);
        }

        StartAnimation();
    }
    void StartAnimation()
    {
        Vector2 initPos = transform.position;


        // Needs the rotation set before enable: flipped pieces drop in from y 4.75 and others rise
        // from -4.75, over 0.5 s.
        if (transform.eulerAngles.z == 180)
        {
            transform.position = new Vector2(transform.position.x, 4.75f);
            transform.DOMove(initPos, 0.5f);
        }
        else
        {
            transform.position = new Vector2(transform.position.x, -4.75f);
            transform.DOMove(initPos, 0.5f);
        }
    }

    void Update()
    {
        if (PlayerMove.Instance.isLive)
        {
            transform.Translate(moveDir * moveSpeed);
        }

        if (transform.position.x <= -4)
        {
            this.gameObject.SetActive(false);
        }
    }
}
