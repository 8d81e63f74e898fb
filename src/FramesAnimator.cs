/*
 * Plays a frame sequence on the attached SpriteRenderer from a coroutine, stepping forward,
 * backward or in random order at a fixed rate. SetAnimation stops any running coroutine and starts
 * PlayAnimation, and Start, OnEnable and play-mode inspector edits all go through it. Each shown
 * frame raises Event_FrameDisplayed with its index. Each wrap past either end releases pending
 * WaitForLoopEnd instructions and can then destroy the object or stop after one pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FramesAnimation
{
    public Sprite[] frames;

    public float FPS = 12.0f;
}

[RequireComponent(typeof(SpriteRenderer))]
public class FramesAnimator : MonoBehaviour
{
    [SerializeField]
    private FramesAnimation framesAnimation;

    [SerializeField]
    private bool oneTime;

    [SerializeField]
    private bool randomFrameAtStart;

    [SerializeField] private bool _isDestroyedAtAnimationEnd;
    [SerializeField] private bool _randomFramesOrder;
    [SerializeField] private bool _isBackwards;
    public int Score = 1;
    public event Action<int> Event_FrameDisplayed;

    SpriteRenderer spriteRenderer;

    /// <summary>
    /// Holds the pending loop-end waiters and is shared with each WaitForLoopEndYield so that each
    /// one can remove itself.
    /// </summary>
    List<WaitForLoopEndYield> waitForLoopEndYieldList = new List<WaitForLoopEndYield>();

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        SetAnimation(framesAnimation);
    }

    /// <summary>
    /// On first activation OnEnable runs before Start, so the coroutine begun here is stopped and
    /// begun again by Start.
    /// </summary>
    private void OnEnable()
    {
        SetAnimation(framesAnimation);
    }

    void OnValidate()
    {
        if (Application.isPlaying && gameObject.activeInHierarchy)
        {
            SetAnimation(framesAnimation);
        }
    }

    public void SetAnimation(FramesAnimation animation, bool alwaysRestart = true)
    {
        // When alwaysRestart is false, passing the animation that is already set leaves it running
        // uninterrupted.
        if (alwaysRestart || animation != framesAnimation)
        {
            StopAllCoroutines();
            framesAnimation = animation;
            StartCoroutine(PlayAnimation(framesAnimation));
        }
    }

    IEnumerator PlayAnimation(FramesAnimation framesAnimation)
    {
        // Nothing plays when frames are missing or empty, when FPS is 0 (the wait is 1/FPS), or
        // when there is no renderer.
        if (framesAnimation == null || framesAnimation.frames == null || framesAnimation.frames.Length == 0 || framesAnimation.FPS == 0 || spriteRenderer == null)
        {
            yield break;
        }

        // A random start takes precedence over backwards. Otherwise backwards starts at the last
        // frame and forward starts at 0.
        int frame = randomFrameAtStart ? UnityEngine.Random.Range(0, framesAnimation.frames.Length) : _isBackwards ? framesAnimation.frames.Length - 1 : 0;
        while (true)
        {
            Event_FrameDisplayed?.Invoke(frame);
            spriteRenderer.sprite = framesAnimation.frames[frame];

            yield return new WaitForSeconds(1.0f / framesAnimation.FPS);

            if (_randomFramesOrder)
            {
                // The int overload of Random.Range excludes its upper bound. In random order the
                // index therefore never reaches Length or -1, and the loop-end branches never run.
                frame = UnityEngine.Random.Range(0, framesAnimation.frames.Length);
            }
            else
            {
                if (!_isBackwards)
                {
                    frame++;
                }
                else
                {
                    frame--;
                }
            }
            
            if (!_isBackwards)
            {
                // With 4 frames playing forward, frames 0 to 3 are shown. Frame then becomes 4,
                // the loop ends and frame resets to 0.
                if (frame == framesAnimation.frames.Length)
                {
                    DoLoopEnded();

                    if (_isDestroyedAtAnimationEnd)
                    {
                        Destroy(gameObject);
                    }

                    if (oneTime)
                    {
                        // Breaking ends the coroutine and leaves the last frame on the renderer.
                        break;
                    }

                    frame = 0;
                }
            }
            else
            {
                if (frame == -1)
                {
                    DoLoopEnded();

                    if (_isDestroyedAtAnimationEnd)
                    {
                        Destroy(gameObject);
                    }

                    if (oneTime)
                    {
                        break;
                    }

                    frame = framesAnimation.frames.Length - 1;
                }                
            }
        }
    }

    void DoLoopEnded()
    {
        // Waiters are only flagged here. Each one removes itself later in keepWaiting, so the list
        // is not changed during this loop.
        foreach (WaitForLoopEndYield waitForLoopEndYield in waitForLoopEndYieldList)
        {
            waitForLoopEndYield.ended = true;
        }
    }

    /// <summary>
    /// Yield the returned instruction from another coroutine to resume after the next loop end.
    /// </summary>
    public CustomYieldInstruction WaitForLoopEnd()
    {
        WaitForLoopEndYield waitForLoopEndYield = new WaitForLoopEndYield(waitForLoopEndYieldList);
        waitForLoopEndYieldList.Add(waitForLoopEndYield);
        return waitForLoopEndYield;
    }

    class WaitForLoopEndYield : CustomYieldInstruction
    {
        List<WaitForLoopEndYield> list;

        public bool ended;

        public WaitForLoopEndYield(List<WaitForLoopEndYield> list)
        {
            this.list = list;
            ended = false;
        }

        public override bool keepWaiting
        {
            get
            {
                if (ended)
                {
                    list.Remove(this);
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
    }
}
