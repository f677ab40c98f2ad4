/*
 * Shows the equipped gun model and plays its firing feedback. The gun index comes from game data.
 * Only the right gun is shown unless time-double mode is on, when the left one is shown too. A tap
 * runs a recoil tween, a random gun sound and a hit particle at a random spot, locks the fire
 * button for a short reload, and has GunManager deal damage to an enemy or to the boss.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GunAnim : MonoBehaviour {

    public Button btnTapToFire;

    public GameObject[] goGunRight;
    public ParticleSystem[] ptclGunRight;
    public GameObject[] goGunLeft;
    public ParticleSystem[] ptclGunLeft;

    /// <summary>
    /// Seconds the fire button stays locked after each shot.
    /// </summary>
    float f_playerGun_reload = 0.15f;
    public int i_gunSelectIndex;
    public ParticleSystem ptEnemyGun_hit;

    private void OnEnable()
    {
        GunSelectedSetting();
    }

    /// <summary>
    /// Hides every model and muzzle effect, then shows the ones for the equipped index; the loop
    /// uses goGunRight's length for all four arrays. It must be called again after the equipped gun
    /// or double mode changes, as GunManager.DoubleModeOnOff does.
    /// </summary>
    public void GunSelectedSetting()
    {
        i_gunSelectIndex = GameDataManager.Instance.i_gun_equiped_index;

        for(int i = 0; i < goGunRight.Length; i++)
        {
            goGunRight[i].SetActive(false);
            goGunLeft[i].SetActive(false);
            ptclGunRight[i].gameObject.SetActive(false);
            ptclGunLeft[i].gameObject.SetActive(false);
        }

        if (AdsMode.Instance.isTimeDoubleMode)
        {
            goGunRight[i_gunSelectIndex].SetActive(true);
            goGunLeft[i_gunSelectIndex].SetActive(true);
            ptclGunRight[i_gunSelectIndex].gameObject.SetActive(true);
            ptclGunLeft[i_gunSelectIndex].gameObject.SetActive(true);
        }
        else
        {
            goGunRight[i_gunSelectIndex].SetActive(true);
            goGunLeft[i_gunSelectIndex].SetActive(false);
            ptclGunRight[i_gunSelectIndex].gameObject.SetActive(true);
            ptclGunLeft[i_gunSelectIndex].gameObject.SetActive(false);
        }

        ptEnemyGun_hit.gameObject.SetActive(true);
    }


    public void GetTapToPlayerGunFire()
    {
        PlayerGunFireAnimation();
        StartCoroutine(GunReload());
        GunManager.Instance.GunShotAndDamage();
    }

    public void GetTapToPlayerGunFireToBoss()
    {
        PlayerGunFireAnimation();
        StartCoroutine(GunReload());
        GunManager.Instance.GunShotAndDamageToBoss();

    }

    /// <summary>
    /// Re-enables the button once accumulated frame time reaches 0.15 seconds, which is about nine
    /// frames at 60 fps.
    /// </summary>
    IEnumerator GunReload()
    {
        btnTapToFire.interactable = false;

        float total = 0;
        while(true)
        {
            total += Time.deltaTime;
            if (total >= f_playerGun_reload)
            {
                btnTapToFire.interactable = true;
                total = 0;
                yield break;

            }
            yield return null;
        }
    }

    void PlayerGunFireAnimation()
    {
        PlayerGunPositionReset();
        // Integer Random.Range excludes its upper bound, so i is 0, 1 or 2, one value per sound.
        int i = Random.Range(0, 3);
        if(i ==0)
        SoundManager.Instance.PlayEffect("gun_0");

        if (i == 1)
            SoundManager.Instance.PlayEffect("gun_1");

        if (i == 2)
            SoundManager.Instance.PlayEffect("gun_2");

        // The recoil kick puts the gun at a small offset with a 1 degree tilt at once, then after
        // 0.05 seconds tweens it back to rest over 0.2 seconds. The left gun tilts the opposite
        // way.
        goGunRight[i_gunSelectIndex].transform.localPosition = new Vector2(0.1f, -0.02f);
        goGunRight[i_gunSelectIndex].transform.DORotate(new Vector3(0, 0, -1), 0);


        goGunRight[i_gunSelectIndex].transform.DOLocalMove(Vector2.zero, 0.2f).SetDelay(0.05f);
        goGunRight[i_gunSelectIndex].transform.DORotate(Vector3.zero, 0.2f).SetDelay(0.05f);
        EnemyHitParticleGroupPosSetting();

        ptclGunRight[i_gunSelectIndex].Play();
        ptEnemyGun_hit.Play();

        if (AdsMode.Instance.isTimeDoubleMode)
        {
            ptclGunLeft[i_gunSelectIndex].Play();
            goGunLeft[i_gunSelectIndex].transform.localPosition = new Vector2(0.1f, -0.02f);
            goGunLeft[i_gunSelectIndex].transform.DORotate(new Vector3(0, 0, 1), 0);

            goGunLeft[i_gunSelectIndex].transform.DOLocalMove(Vector2.zero, 0.2f).SetDelay(0.05f);
            goGunLeft[i_gunSelectIndex].transform.DORotate(Vector3.zero, 0.2f).SetDelay(0.05f);
        }

    }

    /// <summary>
    /// Places the hit effect in local space with x from -0.3 to 0.3 and y from -4 to -2.2, so
    /// successive hits scatter.
    /// </summary>
    void EnemyHitParticleGroupPosSetting()
    {
        Vector2 hitPos = new Vector2(
            Random.Range(-0.3f, 0.3f),
            Random.Range(-4f, -2.2f));
        ptEnemyGun_hit.transform.localPosition = hitPos;
    }

    /// <summary>
    /// Killing running tweens and zeroing the pose first keeps rapid taps from stacking offsets or
    /// leaving a half-finished recoil.
    /// </summary>
    void PlayerGunPositionReset()
    {
        goGunRight[i_gunSelectIndex].transform.DOKill();
        goGunRight[i_gunSelectIndex].transform.localPosition = Vector2.zero;
        goGunRight[i_gunSelectIndex].transform.DORotate(Vector3.zero,0);

        if (AdsMode.Instance.isTimeDoubleMode)
        {
            goGunLeft[i_gunSelectIndex].transform.DOKill();
            goGunLeft[i_gunSelectIndex].transform.localPosition = Vector2.zero;
            goGunLeft[i_gunSelectIndex].transform.DORotate(Vector3.zero, 0);

        }

    }
}
