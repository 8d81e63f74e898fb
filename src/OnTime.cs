/*
 * Fires a set of actions after a delay each time the object is enabled. It can block camera
 * movement with an hourglass during the wait. Then, if the object conditions hold, it moves the
 * camera, toggles objects, plays a sound, fires a UnityEvent and saves state, and it may reveal a
 * coin once. Disabling the object mid-wait cancels the actions.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class OnTime : MonoBehaviour
{
    [SerializeField]
    private float secondsToWait;

    [SerializeField]
    private Room targetRoom;

    [SerializeField]
    private bool instant;

    [SerializeField]
    private GameObject[] toDisable;

    [SerializeField]
    private GameObject[] toEnable;

    [SerializeField]
    private GameObject[] toEnableRandomly;

    [SerializeField]
    private GameObject activeObjectCondition;

    [SerializeField]
    private GameObject notActiveObjectCondition;

    [SerializeField]
    private AudioClip sound;

    [SerializeField]
    private float _volume = 1;

    [SerializeField]
    private bool isRevealingCoin;

    [SerializeField]
    private bool _showHourglass;

    [SerializeField]
    private bool _isRandomTime;

    [SerializeField]
    private UnityEvent call;

    private bool _isHourglassShown;

    private void OnEnable()
    {
        // Each enable starts a fresh wait, and OnDisable stops it, so re-enabling restarts the
        // full delay.
        StartCoroutine(WaitForTime());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        // A cancelled wait releases the movement its hourglass blocked.
        if (_isHourglassShown)
        {
            _isHourglassShown = false;
            Singleton<CameraManager>.Instance.EnableMovement();
        }
    }

    private IEnumerator WaitForTime()
    {
        if (_showHourglass)
        {
            Singleton<CameraManager>.Instance.DisableMovement(true);
            _isHourglassShown = true;
        }

        // Random.Range with floats includes both ends, so a setting of 4 waits anywhere from 0 to
        // 4 seconds.
        yield return new WaitForSeconds(_isRandomTime ? Random.Range(0f, secondsToWait) : secondsToWait);    
        // The flag is cleared before Invoke, so if Invoke disables this object, OnDisable does not
        // enable movement a second time.
        _isHourglassShown = false;
        Invoke();
    }

    private void Invoke()
    {
        if (_showHourglass)
        {
            // Movement is released before the conditions are checked, so a failed condition still
            // unblocks the camera.
            Singleton<CameraManager>.Instance.EnableMovement();
        }

        if (activeObjectCondition != null && !activeObjectCondition.activeInHierarchy) return;

        if (notActiveObjectCondition != null && notActiveObjectCondition.activeInHierarchy) return;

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

        foreach (var item in toDisable)
        {
            if (item != null)
            {
                item.SetActive(false);
            }
        }

        foreach (var item in toEnable)
        {
            if (item != null)
            {
                item.SetActive(true);
            }
        }

        if (toEnableRandomly.Length > 0)
        {
            var item = toEnableRandomly[Random.Range(0, toEnableRandomly.Length)];
            if (item != null)
            {
                item.SetActive(true);
            }
        }

        if (sound != null)
        {
            SoundManager.Play(sound, _volume);
        }
            
        if (call != null)
        {
            call.Invoke();
        }

        // Saving comes after every toggle, so the stored state includes them.
        StateSaver.Save();

        // This follows the same once-only coin rule as clicks: the per-object flag goes from 0 to
        // 1 on the first reveal.
        if (isRevealingCoin && UserData.GetInt("Coin-" + StateSaver.GetObjectName(transform), 0) == 0)
        {
            UserData.SetInt("Coin-" + StateSaver.GetObjectName(transform), 1);
            CoinPrize.ShowAt(transform);
            Analytics.SendEvent("Game:CoinRevealed:" + Analytics.GetAnalyticsName(gameObject));
        }
    }
}
