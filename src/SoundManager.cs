/*
 * Keeps one persistent sound manager that loads every clip under Resources/Sounds/BGM and
 * Resources/Sounds/Effects into name-keyed dictionaries, then plays them on a music source, a pool
 * of effect sources and one dedicated effect source. The BGM and effect switches come from
 * ObscuredPrefs in Awake, are written back by DataSave and are re-read by ResumeSound. SetBGM only
 * loads a clip, so PlayBGM must follow it. Fades run as DOTween tweens on the music source.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake is stored here, yet every instance still loads clips and
    /// survives scene loads.
    /// </summary>
    public static SoundManager Instance;

    [SerializeField]
    public AudioSource bgmChannel;

    [SerializeField]
    public List<AudioSource> effectChannel;

    [SerializeField]
    public AudioSource mustPLAY;

    [SerializeField]
    public AudioSource playToFin;

    /// <summary>
    /// Keys are the clip asset names; two clips with the same name make the Add in Awake throw.
    /// </summary>
    [SerializeField]
    public Dictionary<string, AudioClip> bgmDic;

    [SerializeField]
    public Dictionary<string, AudioClip> effectDic;

    /// <summary>
    /// Both switches default to true when nothing is saved yet.
    /// </summary>
    public bool isEffectOn;
    public bool isBGMOn;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        bgmDic = new Dictionary<string, AudioClip>();
        effectDic = new Dictionary<string, AudioClip>();

        AudioClip[] bgms = Resources.LoadAll<AudioClip>("Sounds/BGM/");
        AudioClip[] effects = Resources.LoadAll<AudioClip>("Sounds/Effects/");

        for (int i = 0; i < bgms.Length; i++)
        {
            bgmDic.Add(bgms[i].name, bgms[i]);
        }

        for (int i = 0; i < effects.Length; i++)
        {
            effectDic.Add(effects[i].name, effects[i]);
        }

        isEffectOn = ObscuredPrefs.GetBool("EffectOn", true);
        isBGMOn = ObscuredPrefs.GetBool("BGMOn", true);

        DontDestroyOnLoad(this.gameObject);
    }

    public void DataSave()
    {
        ObscuredPrefs.SetBool("EffectOn", isEffectOn);
        ObscuredPrefs.SetBool("BGMOn", isBGMOn);

    }


    /// <summary>
    /// Returns false without touching the clip when music is off; an unknown key throws from the
    /// indexer.
    /// </summary>
    public bool SetBGM(string _keyName)
    {
        if (!isBGMOn)
            return false;

        bgmChannel.clip = bgmDic[_keyName];
        // Stopping leaves the new clip silent until PlayBGM is called.
        bgmChannel.Stop();

        return true;
    }

    public void PauseSound()
    {
        // Freezing time and then saving keeps the current switches for ResumeSound to read back.
        Time.timeScale = 0;
        DataSave();
        StopBGM(false, 1f);
    }

    public void ResumeSound()
    {
        Time.timeScale = 1;
        isEffectOn = ObscuredPrefs.GetBool("EffectOn", true);
        isBGMOn = ObscuredPrefs.GetBool("BGMOn", true);
        PlayBGM(true, 5f);
    }


    public void PlayBGM(bool _isFade = true , float _sec = 5f)
    {
        // Cancels any running fade, including a StopBGM fade whose completion would otherwise stop
        // the new playback.
        bgmChannel.DOKill();
        if (_isFade)
        {
            bgmChannel.Play();
            bgmChannel.volume = 0f;
            // With the defaults, volume rises from 0 to 1 over 5 seconds.
            bgmChannel.DOFade(1f, _sec);
        }
        else
        {
            bgmChannel.volume = 1f;
            bgmChannel.Play();
        }

        if (isBGMOn)
        {
            if (!_isFade) bgmChannel.volume = 1f;
        }
        else
        {
            // Music is started and then stopped at once when the switch is off.
            StopBGM();
        }
        
    }

    public void StopBGM(bool _isFade = false, float _sec = 1f)
    {

        if (_isFade)
        {
            // The fade always starts from full volume, even if the source was quieter.
            bgmChannel.volume = 1f;
            bgmChannel.DOFade(0f, _sec).OnComplete(() =>
            {
                bgmChannel.Stop();
            });
            
        }
        else
        {
            bgmChannel.Stop();
        }
                    

    }


    public bool PlayEffect(string _keyName)
    {
        if (!isEffectOn)
            return false;

        if (!effectDic.ContainsKey(_keyName))
            return false;
        

        // Takes the first idle, non-null source; with three sources where the first two are busy,
        // the third plays. If all are busy, nothing plays but true is still returned.
        for (int i = 0; i < effectChannel.Count; i++)
        {
            if (effectChannel[i] != null && effectChannel[i].isPlaying == false)
            {
                effectChannel[i].clip = effectDic[_keyName];
                effectChannel[i].Play();
                break;
            }

        }

        return true;

    }


    public bool PlayEffectMUST(string _keyName)
    {
        if (!isEffectOn)
            return false;

        if (!effectDic.ContainsKey(_keyName))
            return false;

        Debug.Log(effectDic[_keyName]);
        mustPLAY.clip = effectDic[_keyName];
        // The dedicated source restarts with the new clip, cutting off whatever it was playing.
        mustPLAY.Play();

        return true;

    }


    public bool StopEffectMUST(string _keyName)
    {
        if (!isEffectOn)
            return false;

        if (!effectDic.ContainsKey(_keyName))
            return false;
        
        mustPLAY.clip = effectDic[_keyName];
        // Stops the dedicated source whatever clip it was playing.
        mustPLAY.Stop();

        return true;

    }
    
    public void SetVolume(float _volume)
    {
        if (!isBGMOn)
        {
            bgmChannel.volume = 0;
        }
        else
        {
            bgmChannel.volume = _volume;
        }

        // Effect volume is set even while effects are switched off.
        for (int i = 0; i < effectChannel.Count; i++)
        {
            effectChannel[i].volume = _volume;
        }
    }

    /// <summary>
    /// Only the source changes here; isBGMOn is left as it is.
    /// </summary>
    public void OnIsBGMChange(bool _value)
    {
        if (_value)
        {
            bgmChannel.Play();
            bgmChannel.volume = 1f;
        }
        else
        {
            bgmChannel.Pause();
            bgmChannel.volume = 0f;
        }
    }

    public void OnIsEffectChange(bool _value)
    {
        // Switching effects on does nothing, and the dedicated source is never touched.
        if (!_value)
        {
            for (int i = 0; i < effectChannel.Count; i++)
            {
                effectChannel[i].Stop();
                effectChannel[i].clip = null;
            }
        }
    }
}
