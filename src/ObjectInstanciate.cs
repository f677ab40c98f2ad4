/*
 * Holds day and night object arrays and a coroutine that sums frame time until the player dies.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class ObjectInstanciate : MonoBehaviour
{
    public GameObject[] goDailyObj;
    public GameObject[] goNightObj;

    void OnEnable()
    {
    }

    IEnumerator TimeGoesOn()
    {
        float fTime = 0;
        while (true)
        {
            fTime += Time.deltaTime;

            if (!PlayerMove.Instance.isLive)
            {
                yield break;
            }
            yield return null;
        }
    }
}
