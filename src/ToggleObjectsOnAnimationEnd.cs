/*
 * Each time the object is enabled, this waits for its FramesAnimator to finish a loop. It then
 * optionally moves the camera to targetRoom, toggles the listed objects, enables one random extra,
 * plays a sound, invokes call and requests a state save. With blockCamera set, camera movement is
 * locked during the wait. OnDisable stops the wait and unlocks the camera, so disabling
 * mid-animation skips every end action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(FramesAnimator))]
public class ToggleObjectsOnAnimationEnd : MonoBehaviour
{
    [SerializeField] private GameObject[] toDisable;
    [SerializeField] private GameObject[] toEnable;
    [SerializeField] private GameObject[] toEnableRandomly;
    [SerializeField] private AudioClip sound;
    [SerializeField] private Room targetRoom;
    [SerializeField] private bool instant;
    [SerializeField] private bool blockCamera;
    [SerializeField] private float volume = 1;
    [SerializeField] private UnityEvent call;

    private FramesAnimator framesAnimator;
    private bool waiting;

    private void Awake()
    {
        framesAnimator = GetComponent<FramesAnimator>();
    }

    private void OnEnable()
    {
        StartCoroutine(WaitForAnimEnd());
    }

    private void OnDisable()
    {
        // waiting is true only between the lock and the end of the loop, so this unlock does not
        // repeat the one in the coroutine.
        if (waiting)
        {
            StopAllCoroutines();

            if(blockCamera)
            {
                Singleton<CameraManager>.Instance.EnableMovement();
            }
        }
    }

    private IEnumerator WaitForAnimEnd()
    {
        if(blockCamera)
        {
            Singleton<CameraManager>.Instance.DisableMovement(true);
        }

        waiting = true;
        yield return framesAnimator.WaitForLoopEnd();
        waiting = false;

        if (blockCamera)
        {
            Singleton<CameraManager>.Instance.EnableMovement();
        }

        if (targetRoom)
        {
            if (instant)
            {
                Singleton<CameraManager>.Instance.MoveToRoomImmediately(targetRoom);
            }
            else
            {
                Singleton<CameraManager>.Instance.MoveToRoom(targetRoom);
            }
        }


        foreach (var obj in toDisable)
        {
            if (obj != null)
                obj.SetActive(false);
        }
        foreach (var obj in toEnable)
        {
            if (obj != null)
                obj.SetActive(true);
        }
        if(toEnableRandomly.Length > 0)
        {
            // The int overload of Random.Range excludes the max, so with three entries the index
            // is 0, 1 or 2.
            var randomObjectToEnable = toEnableRandomly[UnityEngine.Random.Range(0, toEnableRandomly.Length)];
            if (randomObjectToEnable != null)
                randomObjectToEnable.SetActive(true);
        }
        if (sound != null)
        {
            SoundManager.Play(sound, volume);
        }
        call.Invoke();

        // This only marks a save; StateSaver writes it in its LateUpdate.
        StateSaver.Save();
    }
}
