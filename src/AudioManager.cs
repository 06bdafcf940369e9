/*
 * Instance must be taken and Init called with a parent transform before any sound plays; until
 * then every Play call returns quietly because its source is null. Clips are cached under a
 * "bundle/clip" key, so only the first play of a clip waits for the resource manager's load
 * callback and later plays start at once. Ordinary sounds go through PlayOneShot on the shared
 * source so they can overlap. The gift sound replaces its source's clip and restarts.
 */
using System.Collections.Generic;
using UnityEngine;
using ValleTra;

/// <summary>
/// Plays the interface sounds: clips are loaded from their asset bundle on first use and played
/// on one AudioSource under the transform given to Init; the gift sound has its own source so
/// that it can be stopped.
/// </summary>
public class AudioManager
{
    private const string UIAudioBundle = "audio";

    /// <summary>
    /// This lock guards only the lazy creation in Instance; the clip cache and the sources are not
    /// locked.
    /// </summary>
    private static object mLockInstance = new object();
    private static AudioManager mInstance;

    private Transform mAudioRoot;
    private AudioSource mAudioSource;
    private AudioSource mGiftAudioSource;
    private Dictionary<string, AudioClip> mClips = new Dictionary<string, AudioClip>();

    private AudioManager()
    {
    }

    public static AudioManager Instance()
    {
        lock (mLockInstance)
        {
            if (mInstance == null)
            {
                mInstance = new AudioManager();
            }
            return mInstance;
        }
    }

    public void Init(Transform ts)
    {
        // Both sources sit on one new child GameObject named "Audio" under ts, so they follow that
        // transform's lifetime.
        mAudioRoot = new GameObject("Audio").transform;
        mAudioRoot.SetParent(ts);
        mAudioSource = mAudioRoot.gameObject.AddComponent<AudioSource>();
        mGiftAudioSource = mAudioRoot.gameObject.AddComponent<AudioSource>();
    }

    public void PlayOnOver()
    {
        Play(UIAudioBundle, "OnOver");
    }

    public void PlayOnPop()
    {
        Play(UIAudioBundle, "OnPop");
    }

    public void PlayOnScroll()
    {
        Play(UIAudioBundle, "OnScroll");
    }

    public void PlayVoiceSearch()
    {
        Play(UIAudioBundle, "VoiceSearch");
    }

    public void PlayYKGiftGiving()
    {
        Play(UIAudioBundle, "YKGiftGiving", mGiftAudioSource);
    }

    public void StopYKGiftGiving()
    {
        if (mGiftAudioSource != null)
        {
            mGiftAudioSource.Stop();
        }
    }

    public void Play(string abName, string clipName)
    {
        Play(abName, clipName, mAudioSource);
    }

    private void Play(string abName, string clipName, AudioSource source)
    {
        // Before Init there is no source to play on.
        if (source == null)
        {
            return;
        }
        // For example "audio" and "OnPop" give the key "audio/OnPop".
        string key = abName + "/" + clipName;
        AudioClip clip;
        if (mClips.TryGetValue(key, out clip))
        {
            PlayClip(source, clip);
            return;
        }
        // On a cache miss, only a loaded object that is an AudioClip is cached and played. Any
        // other result is dropped, so the next call asks the resource manager again.
        ScriptManager.GetInstance().ResMgr.LoadAudio(abName, clipName, obj =>
        {
            AudioClip loaded = obj as AudioClip;
            if (loaded != null && source != null)
            {
                mClips[key] = loaded;
                PlayClip(source, loaded);
            }
        });
    }

    private void PlayClip(AudioSource source, AudioClip clip)
    {
        // Setting clip and calling Play lets StopYKGiftGiving cut the gift sound off. PlayOneShot
        // on the shared source lets short sounds overlap without stopping each other.
        if (source == mGiftAudioSource)
        {
            source.clip = clip;
            source.Play();
        }
        else
        {
            source.PlayOneShot(clip);
        }
    }
}
