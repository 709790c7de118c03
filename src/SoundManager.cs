/*
 * Plays background music on one AudioSource and sound effects on copies of a prefab AudioSource,
 * with separate mute toggles. Switching music fades the current track out before starting the new
 * one, while starting from no clip plays at once.
 */
using System.Collections;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager ins;
    [SerializeField] public AudioClip[] bgmClips;
    [SerializeField] public AudioSource bgmAudioSource;
    [SerializeField] public AudioClip[] soundEffectClips;
    [SerializeField] public AudioSource soundEffectAudioSource;

    private bool isSEMuted;

    private void Awake()
    {
        ins = this;
    }

    public void StopBGM()
    {
        bgmAudioSource.Stop();
        bgmAudioSource.clip = null;
    }

    public void PlayBGM(int value)
    {
        PlayBGM((BGM)value);
    }

    /// <summary>
    /// The same clip already set is left playing; a different one fades out first; with no clip, as
    /// after StopBGM, the track starts at once.
    /// </summary>
    public void PlayBGM(BGM bgm)
    {
        if (bgmAudioSource.clip != null)
        {
            if (!bgmAudioSource.clip.Equals(bgmClips[(int)bgm]))
            {
                StartCoroutine(PlayingBGM(bgm));
            }
            else
            {
                return;
            }
        }
        else
        {
            bgmAudioSource.Stop();
            bgmAudioSource.clip = bgmClips[(int)bgm];
            bgmAudioSource.Play();

        }
    }

    private IEnumerator PlayingBGM(BGM bgm)
    {
        // 50 steps of 0.02 lower the volume by 1 over 50 fixed updates, silencing a track that
        // began at full volume, before volume is reset to 1.
        for (int i = 0; i < 50; i++)
        {
            bgmAudioSource.volume -= 0.02f;
            yield return new WaitForFixedUpdate();
        }

        bgmAudioSource.Stop();
        bgmAudioSource.clip = bgmClips[(int)bgm];
        bgmAudioSource.volume = 1.0f;
        bgmAudioSource.Play();
    }

    public void PlaySoundEffect(SE se)
    {
        PlaySoundEffect((int)se);
    }

    public void PlaySoundEffect(int index)
    {
        // Muting effects only stops new copies from being made; copies already playing go on.
        if (!isSEMuted)
        {
            AudioSource soundEffectSource = Instantiate(soundEffectAudioSource, transform);
            soundEffectSource.clip = soundEffectClips[index];
            soundEffectSource.GetComponent<SoundEffect>().StartPlay();
        }
    }

    public void ConvertMuteBGM()
    {
        bgmAudioSource.mute = !bgmAudioSource.mute;
    }

    public void ConvertMuteSE()
    {
        isSEMuted = !isSEMuted;
    }

    public bool GetIsBGMMuted()
    {
        return bgmAudioSource.mute;
    }

    public bool GetIsSEMuted()
    {
        return isSEMuted;
    }
}
