/*
 * Plays short sound clips through one shared AudioSource. Start loads the saved volume,
 * ChangeVolume changes it later, and Play sets the pitch before each one-shot.
 */
using UnityEngine;

/// <summary>负责播放音效
/// 主要功能：
/// 1. 读取配置文件中的音量大小，储存于 source 中
/// 2. 播放音效
/// </summary>
public class SoundEffectsManager : SingletonBehaviour<SoundEffectsManager>
{
    /// <summary>用于播放音效的 AudioSource</summary>
    public AudioSource source;
    /// <summary>奖励音效</summary>
    public AudioClip award;
    /// <summary>点击音效</summary>
    public AudioClip click;
    /// <summary>蜂鸣音效</summary>
    public AudioClip beep;
    /// <summary>气泡音效</summary>
    public AudioClip pop;
    /// <summary>消息音效</summary>
    public AudioClip message;
    /// <summary>贡献代幣时播放的音效</summary>
    public AudioClip contribute;
    /// <summary>被骇音效</summary>
    public AudioClip hit;

    /// <summary>改变音量大小</summary>
    public void ChangeVolume(float volume)
    {
        // Checks for a source first, so this can be called before one is assigned.
        if (source)
        {
            source.volume = volume;
        }
    }

    private void Start()
    {
        // Falls back to 0.6 when no "sfxVolume" value is stored.
        source.volume = Util.GetFloat("sfxVolume", 0.6f);
    }

    /// <summary>播放特定音效
    /// </summary>
    /// <param name="clip">要播放的音效</param>
    /// <param name="pitch">音调倍率</param>
    public void Play(AudioClip clip, float pitch = 1f)
    {
        // Pitch is set on the shared source, so it stays in effect for later calls until changed.
        source.pitch = pitch;
        source.clip = clip;
        source.PlayOneShot(clip);
    }
}
