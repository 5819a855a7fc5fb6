/*
 * Simple tween that moves the local position offset (or the scale) from vFrom to vTo over fDuration
 * seconds. With bLoop set it goes back and forth (a shake).
 */
using UnityEngine;

public class TweenPlayer : MonoBehaviour
{
    // true 改缩放，false 改相对初始位置的偏移
    public bool bScale;
    public Vector3 vFrom;
    public Vector3 vTo;
    public float fDuration = 0.3f;
    public bool bLoop;

    private bool bInit;
    private Vector3 vBasePos;
    private Vector3 vBaseScale;
    private bool bPlaying;
    private float fT;
    private int nDir = 1;

    // 正向播放，从头开始（循环中再次调用则继续）
    public void Play()
    {
        InitBase();
        // A looping tween that is already running keeps its fT, so calling Play again during a
        // shake does not jump back to vFrom; nDir is still reset to 1, so it heads toward vTo.
        if (!(bLoop && bPlaying))
        {
            fT = 0;
        }
        nDir = 1;
        bPlaying = true;
        // Applying at once shows the start pose this frame instead of waiting for the next Update.
        Apply();
    }

    // 从当前位置倒着播回起点
    private void PlayBack()
    {
        // fT is kept, so the tween runs back from where it is: from fT 0.6 with fDuration 0.3 it
        // reaches vFrom after 0.18 s.
        InitBase();
        nDir = -1;
        bPlaying = true;
    }

    // 停止并回到初始状态
    public void Stop()
    {
        InitBase();
        bPlaying = false;
        fT = 0;
        transform.localPosition = vBasePos;
        transform.localScale = vBaseScale;
    }

    public static void PlayTween(GameObject obj)
    {
        obj.GetComponent<TweenPlayer>().Play();
    }

    public static void PlayTweenBack(GameObject obj)
    {
        obj.GetComponent<TweenPlayer>().PlayBack();
    }

    void Update()
    {
        if (!bPlaying)
        {
            return;
        }
        // With fDuration 0.3 and a 0.016 s frame, fT moves by about 0.053 per frame, so a full
        // pass takes about 19 frames.
        fT += nDir * Time.deltaTime / fDuration;
        if (fT >= 1 || fT <= 0)
        {
            // Clamping puts an overshoot exactly on the end pose; when looping, the flipped
            // direction moves back from there on the next frame.
            fT = Mathf.Clamp01(fT);
            if (bLoop)
            {
                nDir = -nDir;
            }
            else
            {
                bPlaying = false;
            }
        }
        Apply();
    }

    // 记录初始位置和缩放（第一次用到时）
    private void InitBase()
    {
        if (!bInit)
        {
            bInit = true;
            // The base pose is captured only once, by the first Play, PlayBack or Stop, and
            // offsets are relative to it from then on.
            vBasePos = transform.localPosition;
            vBaseScale = transform.localScale;
        }
    }

    private void Apply()
    {
        // Linear interpolation: vFrom (0,0,0), vTo (0,0.2,0) and fT 0.5 give (0,0.1,0).
        Vector3 v = vFrom + (vTo - vFrom) * fT;
        if (bScale)
        {
            // Scale mode writes v as the scale itself, not relative to vBaseScale, which only Stop
            // uses.
            transform.localScale = v;
        }
        else
        {
            transform.localPosition = vBasePos + v;
        }
    }
}
