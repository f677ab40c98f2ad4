/*
 * Drifts a decorative sprite left at 0.01 units per frame while the player lives, and destroys it
 * past x -4. Each enable gives it a random alpha between 0.3 and 0.9.
 */
using UnityEngine;
using DG.Tweening;

public class ObjectMove : MonoBehaviour
{
    Vector2 moveDir;
    SpriteRenderer mySR;

    float moveSpeed = 0.01f;

    void OnEnable()
    {
        moveDir = new Vector2(-1, 0);
        if (mySR == null)
        {
            mySR = GetComponent<SpriteRenderer>();
        }
        SpriteRendererAlphaColorRandomSetting();
    }
    void SpriteRendererAlphaColorRandomSetting(){
        float alpha = Random.Range(0.3f,0.9f);
        Color color = mySR.color;
        color.a = alpha;
        // Instantiated copies carry the (Clone) suffix, so a sun spawned from its prefab stays
        // fully opaque.
        if(this.gameObject.name == "sun(Clone)"){
            color.a = 1;
        }
        mySR.color = color;
    }
    void Update()
    {
        if (PlayerMove.Instance.isLive)
        {
            transform.Translate(moveDir * moveSpeed);
        }
        if (transform.position.x <= -4)
        {
            Destroy(this.gameObject);
        }
    }
}
