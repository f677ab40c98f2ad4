/*
 * Scrolls the material's texture sideways at scrollSpeed units per second while the player lives,
 * with the y offset held at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scrolling : MonoBehaviour
{
    public float scrollSpeed = 1.0f;

    Material thisMaterial;

    void Awake()
    {
        // Reading .material gives this renderer its own material instance, so the offset changes
        // only this object.
        thisMaterial = GetComponent<Renderer>().material;
    }

    void Update()
    {
        if(PlayerMove.Instance.isLive){
            // Offset의 축은 유니티 머터리얼 쪽 참고

        Vector2 offset = thisMaterial.mainTextureOffset;
        
        offset.Set(offset.x + scrollSpeed * Time.deltaTime, 0);

        thisMaterial.mainTextureOffset = offset;
        }
        
    }
}
