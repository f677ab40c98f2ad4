/*
 * Loads every music and sound-effect clip under Resources into dictionaries keyed by clip name. It
 * plays them through one music source, a pool of effect sources and one dedicated source for
 * sounds that must not be dropped. The on/off flags are read from obscured prefs at startup and
 * gate the play calls. Music fades are DOTween tweens on the music source.
 */
using UnityEngine;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

using DG.Tweening;

public delegate void CallBack();

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    public AudioSource bgmChannel;
    public List<AudioSource> effectChannel;

    public AudioSource mustPLAY;
    public AudioSource playToFin;

    public Dictionary<string, AudioClip> bgmDic;
    public Dictionary<string, AudioClip> effectDic;

    public bool isEffectOn;
    public bool isBGMOn;

    void Awake()
    {
        // The first instance becomes Instance; later ones still load their own dictionaries.
        if (Instance == null)
        {
            Instance = this;
        }
        bgmDic = new Dictionary<string, AudioClip>();
        effectDic = new Dictionary<string, AudioClip>();

        // Resources.LoadAll함수는 클립 메모리에 리소스 폴더에서 모든 것을 불러오기
        AudioClip[] bgmClips = Resources.LoadAll<AudioClip>("Sounds/BGM/");
        AudioClip[] soundEffectClips = Resources.LoadAll<AudioClip>("Sounds/Effects/");

        for (int i = 0; i < bgmClips.Length; i++)
        {
            // Dictionary.Add throws on a repeated clip name, so names must be unique within each
            // folder.
            bgmDic.Add(bgmClips[i].name, bgmClips[i]);
        }
        for (int i = 0; i < soundEffectClips.Length; i++)
        {
            effectDic.Add(soundEffectClips[i].name, soundEffectClips[i]);
        }
        // Both flags default to true when the keys were never saved.
        isEffectOn = ObscuredPrefs.GetBool("EffectOn", true);
        isBGMOn = ObscuredPrefs.GetBool("BGMOn", true);
    }

    public bool SetBGM(string _keyName){

        if(!isBGMOn){
            return false;
        }

        // The key must name a loaded clip, or the lookup throws KeyNotFoundException; Stop leaves
        // the new clip waiting for PlayBGM.
        bgmChannel.clip = bgmDic[_keyName];
        bgmChannel.Stop();

        return true;
    }

    public void PlayBGM(bool _isFade = true, float _sec = 5.0f)
    {
        // Killing first keeps an earlier fade from fighting the new volume.
        bgmChannel.DOKill();
        if (_isFade)
        {
            bgmChannel.Play();
            bgmChannel.volume = 0;
            bgmChannel.DOFade(1, _sec);
        }
        else
        {
            bgmChannel.volume = 1;
            bgmChannel.Play();
        }
        // With music off the clip still starts, but the fade is cancelled and the volume is held
        // at 0.
        if (!isBGMOn)
        {
            bgmChannel.DOKill();
            bgmChannel.volume = 0;
        }
    }

    public void StopBGM(bool _isFade = false, float _sec = 1.0f)
    {
        if (_isFade)
        {
            // The fade always starts from full volume, and the clip stops only when the tween
            // completes.
            bgmChannel.volume = 1;
            bgmChannel.DOFade(0, _sec).OnComplete(delegate () {
                bgmChannel.Stop();
            });
        }
        else
        {

            bgmChannel.Stop();
        }
    }

    public bool PlayEffect(string _keyName){
        if(!isEffectOn){
            return false;
        }

        // 이미 해당 effect가 만들어져있는지 확인 
        if(!effectDic.ContainsKey(_keyName)){
            return false;
        }

        // 재생 안되고 있는 effectAudioSource 찾기
        for (int i = 0; i < effectChannel.Count; i++)
        {
            // A destroyed channel is skipped; the first idle one plays.
            if(effectChannel[i] != null && !effectChannel[i].isPlaying){
                effectChannel[i].clip = effectDic[_keyName];
                effectChannel[i].Play();
                break;
            }
        }
        // Returns true whenever the key exists, even if every channel was busy and nothing played.
        return true;
    }

    public bool PlayEffectMUST(string _keyName){
        if(!isEffectOn){
            return false;
        }

        // 이미 해당 effect가 만들어져있는지 확인 
        if(!effectDic.ContainsKey(_keyName)){
            return false;
        }
        Debug.Log(effectDic[_keyName]);
        // One source is reused, so a new call cuts off whatever it was playing.
        mustPLAY.clip = effectDic[_keyName];
        mustPLAY.Play();

        return true;        
    }

    public bool StopEffectMUST(string _keyName){
        if(!isEffectOn){
            return false;
        }

        // 이미 해당 effect가 만들어져있는지 확인 
        if(!effectDic.ContainsKey(_keyName)){
            return false;
        }

        // Stop halts the dedicated source whatever clip it held; the key only has to exist.
        mustPLAY.clip = effectDic[_keyName];
        mustPLAY.Stop();

        return true;  
    }

    /// <summary>
    /// With BGM off the music is muted; effect volumes are set either way.
    /// </summary>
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
        for (int i = 0; i < effectChannel.Count; i++)
        {
            effectChannel[i].volume = _volume;
        }
    }

    // 각각 이펙트 사운드를 껐다 켰다 시키는 기능, 버튼으로 조절 가능
    public void OnIsBGMChange(bool _value)
    {
        // Only the music source changes; isBGMOn and the saved pref are left as they are.
        if (_value)
        {
            bgmChannel.Play();
            bgmChannel.volume = 1;
        }
        else
        {
            bgmChannel.Pause();
            bgmChannel.volume = 0; 
        }
    }

    public void OnIsEffectChange(bool _value){
        // Only turning effects off acts here: every channel is stopped and cleared, and the
        // dedicated source is left untouched.
        if(!_value){
            AudioSource eft;
            for (int i = 0; i < effectChannel.Count; i++)
            {
                eft = effectChannel[i];
                eft.Stop();
                eft.clip = null;
            }
        }
    }
}
