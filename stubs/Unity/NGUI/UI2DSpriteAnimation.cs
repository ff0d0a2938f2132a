// Stand-in for NGUI's UI2DSpriteAnimation: shows its frames one after another on the object's UI2DSprite, looping.
using UnityEngine;

public class UI2DSpriteAnimation : MonoBehaviour
{
    public int framerate = 20;
    public Sprite[] frames;

    int mIndex;
    float mNextFrameTime;

    void Start()
    {
        mIndex = 0;
        ShowFrame();
    }

    // At most one step per frame, so whoever polls the sprite each frame sees every frame.
    void Update()
    {
        if (frames == null || frames.Length == 0 || framerate <= 0)
            return;
        if (Time.time < mNextFrameTime)
            return;
        mIndex = (mIndex + 1) % frames.Length;
        ShowFrame();
    }

    void ShowFrame()
    {
        if (frames == null || frames.Length == 0)
            return;
        UI2DSprite sprite = GetComponent<UI2DSprite>();
        if (sprite != null)
            sprite.sprite2D = frames[mIndex];
        if (framerate > 0)
            mNextFrameTime = Time.time + 1f / framerate;
    }
}
