/*
 * Cycles an Image through a Sprite array at frameRate frames per second. It starts on Start when
 * autoPlay is set, repeats while IsLoop is true, and invokes OnComplete each time the last frame
 * has been shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(Sprite))]
public class SpriteAnimation : MonoBehaviour {
    [SerializeField]
    private Sprite[] sprites;
    [SerializeField]
    private int frameRate = 12;
    [SerializeField]
    private bool fixSize = true;
    [SerializeField]
    private bool autoPlay = true;
    [NonSerialized]
    public bool IsLoop;

    public Action OnComplete;
    private bool isFinish = false;
    Image _image;
    private int mIndex = 0;
    private float mTimer = 0F;
    private float _frameRate;

    void Start() {
        _image = GetComponent<Image>();
        // Seconds per frame: 12 gives about 0.083 s.
        _frameRate = 1f / frameRate;
        if (autoPlay) Play();
    }
    
    void Update() {
        if(isFinish)
        {
            if(IsLoop)
            {
                isFinish = false;
            }
            else
            {
                return;
            }
        }

        if (sprites != null && sprites.Length > 0)
        {
            // Subtracting the delta and adding back one interval carries leftover time forward. At
            // most one frame advances per Update.
            if ((mTimer -= Time.deltaTime) < 0f)
            {
                mTimer += _frameRate;
                _image.sprite = sprites[mIndex];
                ++mIndex;
            }
        }
            
        // Once past the last frame it rewinds and finishes, and the next Update either restarts
        // (IsLoop) or stays idle. With an empty array this triggers right away.
        if (sprites != null && mIndex >= sprites.Length)
        {
            mIndex = 0;
            isFinish = true;
            OnComplete?.Invoke();
        }
    }

    public void Play()
    {
        mIndex = 0;
        mTimer = 0;
        isFinish = false;
    }

    public void Stop()
    {
        mIndex = 0;
        mTimer = 0;
        isFinish = true;
        // Stop clears IsLoop, and Play does not restore it.
        IsLoop = false;
    }

    public void Play(Sprite[] sprites)
    {
        this.sprites = sprites;
        Play();
    }
}
