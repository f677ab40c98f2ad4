/*
 * Runs two ten-minute timed modes, a double mode and an auto-shoot mode, each started by a button
 * handler that stores an end time and an on-flag in ObscuredPrefs and then starts a per-frame
 * countdown coroutine. Initialize runs on every enable and reloads those flags. For any mode still
 * marked on, it parses the saved end time and resumes that countdown, so a timer survives a
 * restart. Each coroutine calls GunManager at mode start, hides the ad icon and disables the
 * button; on expiry it clears the flag, saves, and restores the icon and button.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdsMode : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable, so it refers to whichever instance was enabled most recently.
    /// </summary>
    public static AdsMode Instance;
    /// <summary>
    /// Loaded and saved along with the other flags; nothing in this class changes it otherwise.
    /// </summary>
    public bool isNoadsMode;
    public Button btn_doubleMode;
    public Text textDoubleModeTimmer;
    public GameObject goIconDoubleModeAd;

    public Button btn_AutoMode;
    public Text textAutoModeTimmer;
    public GameObject goIconAutoModeAd;

    DateTime timeNow;
    /// <summary>
    /// Absolute end times of each mode; the coroutines compare them against the clock every frame.
    /// </summary>
    DateTime timeDoubleMode;
    DateTime timeAutoMode;

    public bool isTimeDoubleMode;
    public bool isAutoShootMode;

    private void OnEnable()
    {
        Instance = this;
        Initialize();
    }

    public void Initialize()
    {
        isNoadsMode = ObscuredPrefs.GetBool("IsNoadsMode", false);
        isTimeDoubleMode = ObscuredPrefs.GetBool("IsTimeDoubleMode", false);
        isAutoShootMode = ObscuredPrefs.GetBool("IsAutoShootMode", false);
        if (isTimeDoubleMode == false)
        {
            goIconDoubleModeAd.SetActive(true);
            textDoubleModeTimmer.gameObject.SetActive(false);
            btn_doubleMode.interactable = true;
        }
        else
        {
            goIconDoubleModeAd.SetActive(false);
            textDoubleModeTimmer.gameObject.SetActive(true);
            String strTimeDoubleMode = ObscuredPrefs.GetString("StrTimeDoubleMode");
            // The string was written by DateTime.ToString with no format, so it round-trips
            // through the current culture and has lost fractions of a second.
            timeDoubleMode = DateTime.Parse(strTimeDoubleMode);
            StopCoroutine(TimmerDoubleMode());
            StartCoroutine(TimmerDoubleMode());
        }

        if(isAutoShootMode == false)
        {
            goIconAutoModeAd.SetActive(true);
            textAutoModeTimmer.gameObject.SetActive(false);
            btn_AutoMode.interactable = true;
        }
        else
        {
            goIconAutoModeAd.SetActive(false);
            textAutoModeTimmer.gameObject.SetActive(true);
            String strTimeAutoMode = ObscuredPrefs.GetString("StrTimeAutoMode");
            timeAutoMode = DateTime.Parse(strTimeAutoMode);
            StopCoroutine(TimmerAutoMode());
            StartCoroutine(TimmerAutoMode());
        }
    }

    public void GetBtnDoubleMode()
    {
        timeNow = System.DateTime.Now;
        // The end time is stored rather than a remaining count, so time that passes while the app
        // is closed still counts against the ten minutes.
        timeDoubleMode = timeNow.AddMinutes(10f);
        ObscuredPrefs.SetString("StrTimeDoubleMode", timeDoubleMode.ToString());
        isTimeDoubleMode = true;
        DataSaveAdsMode();
        StartCoroutine(TimmerDoubleMode());
    }

    IEnumerator TimmerDoubleMode()
    {
        //버튼상호작용막기
        yield return new WaitForSeconds(0.2f);
        //더블광고시청버튼끄기 , 텍스트 켜기
        goIconDoubleModeAd.SetActive(false);
        textDoubleModeTimmer.gameObject.SetActive(true);
        GunManager.Instance.DoubleModeOnOff();
        btn_doubleMode.interactable = false;

        while (true)
        {
            // Only the Minutes and Seconds parts of the span are shown: with 9 min 5 s left the
            // label reads "9 : 5", with no zero padding.
            TimeSpan durationTime = timeDoubleMode - System.DateTime.Now;
            textDoubleModeTimmer.text = string.Format("{0} : {1}", durationTime.Minutes, durationTime.Seconds);

            // If the end time has already passed, for example when the app reopens late, both
            // parts are zero or negative, so the mode ends on the first frame.
            if ( durationTime.Minutes <= 0 && durationTime.Seconds <= 0 ) //시간이 만료됫을때
            {
                //무기데미지 원상복귀, 텍스트 끄기, 더블광고시청버튼키기
                isTimeDoubleMode = false;
                DataSaveAdsMode();
                // This is the same GunManager call that was made when the mode started.
                GunManager.Instance.DoubleModeOnOff();
                goIconDoubleModeAd.SetActive(true);
                textDoubleModeTimmer.gameObject.SetActive(false);
                btn_doubleMode.interactable = true;
                yield break;
            }
            yield return null;
        }
    }
    //======================================================================================================
    public void GetBtnAutoMode()
    {
        timeNow = System.DateTime.Now;
        timeAutoMode = timeNow.AddMinutes(10f);
        ObscuredPrefs.SetString("StrTimeAutoMode", timeAutoMode.ToString());
        isAutoShootMode = true;
        DataSaveAdsMode();
        StartCoroutine(TimmerAutoMode());
    }

    IEnumerator TimmerAutoMode()
    {
        //버튼상호작용막기
        yield return new WaitForSeconds(0.2f);
        //자동광고시청버튼끄기 , 텍스트 켜기
        goIconAutoModeAd.SetActive(false);
        textAutoModeTimmer.gameObject.SetActive(true);
        // Unlike the double timer, the auto timer makes no GunManager call on expiry; only the
        // flag and the UI are reset.
        GunManager.Instance.AutoModeOn();
        btn_AutoMode.interactable = false;

        while (true)
        {
            TimeSpan durationTime = timeAutoMode - System.DateTime.Now;
            textAutoModeTimmer.text = string.Format("{0} : {1}", durationTime.Minutes, durationTime.Seconds);

            if (durationTime.Minutes <= 0 && durationTime.Seconds <= 0) //시간이 만료됫을때
            {
                //녹색자동버튼 원상복귀, 텍스트 끄기, 자동광고시청버튼키기
                goIconAutoModeAd.SetActive(true);
                isAutoShootMode = false;
                DataSaveAdsMode();
                textAutoModeTimmer.gameObject.SetActive(false);
                btn_AutoMode.interactable = true;
                yield break;
            }
            yield return null;
        }
    }
    
    public void DataSaveAdsMode()
    {
        ObscuredPrefs.SetBool("IsTimeDoubleMode", isTimeDoubleMode);
        ObscuredPrefs.SetBool("IsAutoShootMode", isAutoShootMode);
        ObscuredPrefs.SetBool("IsNoadsMode", isNoadsMode);
    }
}
