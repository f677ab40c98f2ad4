/*
 * Spawns pooled obstacle pairs at random intervals once a run starts, and stops when the player
 * dies. Each pair is a flipped upper piece at a randomly walked spawn point and an upright lower
 * piece a gap below it. The gap band narrows as the level grows, and the shared move speed rises
 * slightly with each pair.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

using EZObjectPools;

public class ObstacleManager : MonoBehaviour
{
    public static ObstacleManager Instance;

    public EZObjectPool obstaclePool;
    Vector2 spawnPos;

    float obstacleMoveSpeed;
    float gameLevel;

    void Awake()
    {
        Instance = this;
    }

    public void SpawnStart()
    {
        spawnPos = new Vector2(2.75f, 2f);
        obstacleMoveSpeed = 0.040f;

        gameLevel = 0;
        StartCoroutine(ObtacleSpawn());
    }
    IEnumerator ObtacleSpawn()
    {
        float total = 0;
        // A zero duration makes the first pair spawn on the first frame.
        float duration = 0;
        while (true)
        {
            total += Time.deltaTime;

            if (total > duration)
            {
                SpawnPosSetting();
                float disY = 0f;

                if (gameLevel < 5f) { 
                    disY = Random.Range(3f, 5f);
                } 
                else if (gameLevel < 10f) {
                    disY = Random.Range(2.5f, 4.5f);
                }
                else if (gameLevel < 15f) {
                    disY = Random.Range(2f, 4f);
                }
                else if (gameLevel < 20f) {
                    disY = Random.Range(1.5f, 3f);
                }
                
                // Level grows 0.01 per pair, so the gap bands change after 500, 1000 and 1500
                // pairs.
                gameLevel += 0.01f;
                Vector2 spawnPos1 = new Vector2(spawnPos.x, spawnPos.y - disY);

                Quaternion rotation = Quaternion.identity;
                // ObstacleMove reads this 180 degree angle to pick its direction and the side it
                // enters from.
                rotation.eulerAngles = new Vector3(0, 0, 180);

                GameObject go = null;
                // The pool may hand back no object, so each piece is checked before its speed is
                // set.
                obstaclePool.TryGetNextObject(spawnPos, rotation, out go);
                if (go)
                {
                    go.GetComponent<ObstacleMove>().moveSpeed = obstacleMoveSpeed;
                }
                GameObject go2 = null;
                obstaclePool.TryGetNextObject(spawnPos1, Quaternion.identity, out go2);
                if (go2)
                {
                    go2.GetComponent<ObstacleMove>().moveSpeed = obstacleMoveSpeed;
                }

                total = 0;
                duration = Random.Range(1.5f, 2.8f);
                // Speed grows 0.0001 per pair from 0.040 and reaches the 0.055 cap after about 150
                // pairs.
                if (obstacleMoveSpeed < 0.055)
                {
                    obstacleMoveSpeed += 0.0001f;
                }
            }

            if (!PlayerMove.Instance.isLive)
            {
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Random walk: y moves up or down by up to 1.5. Passing 3.8 pulls back by range plus 0.5, so
    /// 3.0 up 1.2 gives 4.2 and then 2.5. Passing -2 pushes back by range plus 1, so -1.5 down 1.0
    /// gives -2.5 and then -0.5.
    /// </summary>
    void SpawnPosSetting()
    {
        float yValue = spawnPos.y;
        float range = Random.Range(0.0f, 1.5f);
        float isUp_or_Down = Random.value;

        if (isUp_or_Down > 0.5f)
        {
            yValue += range;
            if (yValue > 3.8f)
            {
                yValue -= range + 0.5f;
            }
        }
        else
        {
            yValue -= range;
            if (yValue < -2f)
            {
                yValue += range + 1;
            }
        }
        spawnPos = new Vector2(spawnPos.x, yValue);
    }
}
