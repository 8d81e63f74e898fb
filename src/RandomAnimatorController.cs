/*
 * Switches among the FramesAnimator components on this object each time the current one finishes a
 * loop, picking the next at random with each animator's Score as its weight. Awake records the
 * enabled animator and sums the scores. Each wait coroutine then makes its pick and starts the
 * next wait by calling OnEnable again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Allow a decent chance of getting a legenary animation
/// </summary>
[RequireComponent(typeof(FramesAnimator))]
public class RandomAnimatorController : MonoBehaviour
{
    private FramesAnimator _currentFramesAnimator;
    private bool waiting = false;
    private int _totalScore;

    void Awake()
    {
        foreach (FramesAnimator framesAnimator in GetComponents<FramesAnimator>())
        {
            // If several animators start enabled, the last one found becomes current.
            if (framesAnimator.enabled)
            {
                _currentFramesAnimator = framesAnimator;
            }

            _totalScore += framesAnimator.Score;
        }
    }

    private void OnEnable()
    {
        StartCoroutine(WaitForAnimEnd());
    }

    /// <summary>
    /// Stops a wait left pending when the object is disabled; OnEnable starts a fresh one on
    /// re-enable.
    /// </summary>
    private void OnDisable()
    {
        if (waiting)
        {
            StopAllCoroutines();
        }
    }

    private IEnumerator WaitForAnimEnd()
    {
        waiting = true;
        yield return _currentFramesAnimator.WaitForLoopEnd();
        waiting = false;
        
        // Draws from 1 to the total inclusive. With scores 3 and 1, draws 1 to 3 pick the first
        // animator and 4 picks the second.
        int random = Random.Range(1, _totalScore + 1);
        int counter = 0;
        foreach (FramesAnimator framesAnimator in GetComponents<FramesAnimator>())
        {
            counter += framesAnimator.Score;

            if (random <= counter)
            {
                _currentFramesAnimator.enabled = false;
                _currentFramesAnimator = framesAnimator;
                break;
            }
        }

        _currentFramesAnimator.enabled = true;
        OnEnable();
    }
}
