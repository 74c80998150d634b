using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the BGM and sound effects named in AUDIO. Placed in ManagerScene and kept across scene
/// loads; each name is the name of a clip in one of the two lists.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    [SerializeField]
    private List<AudioClip> BGM;
    [SerializeField]
    private List<AudioClip> SE;

    private AudioSource audioSourceBGM;
    private AudioSource audioSourceSE;
    private Coroutine fadeOutCoroutine;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        audioSourceBGM = gameObject.AddComponent<AudioSource>();
        audioSourceBGM.loop = true;
        audioSourceSE = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Replaces the BGM playing and cancels a fade-out still running, so a new scene's BGM is not
    /// faded by the scene before it.
    /// </summary>
    public void PlayBGM(string name, float volume)
    {
        AudioClip clip = FindClip(BGM, name);
        if (clip == null)
        {
            return;
        }
        if (fadeOutCoroutine != null)
        {
            StopCoroutine(fadeOutCoroutine);
            fadeOutCoroutine = null;
        }
        audioSourceBGM.Stop();
        audioSourceBGM.clip = clip;
        audioSourceBGM.volume = volume;
        audioSourceBGM.Play();
    }

    public void FadeOutBGM(float seconds)
    {
        if (fadeOutCoroutine != null)
        {
            StopCoroutine(fadeOutCoroutine);
        }
        fadeOutCoroutine = StartCoroutine(CoroutineFadeOutBGM(seconds));
    }

    // 音量を一定の割合で下げて、0になったら止める
    private IEnumerator CoroutineFadeOutBGM(float seconds)
    {
        float startVolume = audioSourceBGM.volume;
        float time = 0f;
        while (time < seconds)
        {
            yield return null;
            time += Time.deltaTime;
            audioSourceBGM.volume = startVolume * Mathf.Max(0f, 1f - time / seconds);
        }
        audioSourceBGM.Stop();
        fadeOutCoroutine = null;
    }

    public void PlaySE(string name)
    {
        PlaySE(name, 0f);
    }

    public void PlaySE(string name, float delay)
    {
        AudioClip clip = FindClip(SE, name);
        if (clip == null)
        {
            return;
        }
        if (delay > 0f)
        {
            StartCoroutine(CoroutinePlaySE(clip, delay));
        }
        else
        {
            audioSourceSE.PlayOneShot(clip);
        }
    }

    private IEnumerator CoroutinePlaySE(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        audioSourceSE.PlayOneShot(clip);
    }

    // An unknown name is logged and nothing plays.
    private AudioClip FindClip(List<AudioClip> clips, string name)
    {
        AudioClip clip = clips.Find(c => c.name == name);
        if (clip == null)
        {
            Debug.LogError(name + " is not in the audio list");
        }
        return clip;
    }
}
