/*
 * Each time the object is enabled, moves it from its first-ever local position to _to (or by _to
 * when _isRelative is set) over _duration. If _showHourglass is set, camera movement is locked for
 * the duration of the move. On completion it unlocks the camera, optionally moves the camera to
 * targetRoom, toggles objects, plays a sound and invokes call.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class TweenTo : MonoBehaviour
{
    [SerializeField] private Vector3 _to;
    [SerializeField] private float _duration = 1;
    [SerializeField] private Ease _ease = Ease.Linear;
    [SerializeField] private bool _isRelative;
    [SerializeField] private GameObject[] _toEnable;
    [SerializeField] private GameObject[] _toDisable;
    [SerializeField] private Room targetRoom;
    [SerializeField] private bool instant;
    [SerializeField] private bool _showHourglass = true;
    [SerializeField] private AudioClip sound;
    [SerializeField] private float _volume = 1;
    [SerializeField] private UnityEvent call;

    private Vector3 _startPosition;
    private bool _firstTime = true;
    private bool _isHourglassShown;

    private void OnEnable()
    {
        // The start is captured once, so every enable replays the move from the same place rather
        // than from where the last tween stopped.
        if (_firstTime)
        {
            _startPosition = transform.localPosition;
            _firstTime = false;
        }

        // Killing the old tween first stops a running move without firing its completion callback.
        this.transform.DOKill();
        this.transform.localPosition = _startPosition;

        if(_showHourglass)
        {
            Singleton<CameraManager>.Instance.DisableMovement(true);
            _isHourglassShown = true;
        }

        Tweener tween;
        if(_isRelative)
        {
            // The relative target is computed after the reset, so a start of (0,0,0) with _to of
            // (0,2,0) always ends at (0,2,0).
            tween = this.transform.DOLocalMove(transform.localPosition + _to, _duration).SetEase(_ease);
        }
        else
        {
            tween = this.transform.DOLocalMove(_to, _duration).SetEase(_ease);
        }
        tween.OnComplete(() => 
        {
            if (_showHourglass)
            {
                _isHourglassShown = false;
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

            foreach (var item in _toDisable)
            {
                item.SetActive(false);
            }

            foreach (var item in _toEnable)
            {
                item.SetActive(true);
            }

            if (sound != null)
            {
                SoundManager.Play(sound, _volume);
            }
            call.Invoke();
        });
    }

    private void OnDisable()
    {
        this.transform.DOKill();
        // A move cut short releases the movement its hourglass locked; the next enable replays it.
        if (_isHourglassShown)
        {
            _isHourglassShown = false;
            Singleton<CameraManager>.Instance.EnableMovement();
        }
    }
}
