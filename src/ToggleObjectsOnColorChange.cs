/*
 * Tweens the SpriteRenderer's colour whenever the object is enabled, in one of three modes. Random
 * mode sets a random colour every _timeToChange seconds, loop mode fades back and forth endlessly,
 * and single mode tweens once toward _toColor. Only the single tween plays the end sound and
 * toggles objects, on completion. OnDisable stops everything, restores the colour captured at
 * enable, and unlocks the camera if the single tween locked it. _isCameraBlocked makes that unlock
 * happen once, either on completion or on disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class ToggleObjectsOnColorChange : MonoBehaviour
{
    [SerializeField] private AudioClip _soundAtStart;
    [SerializeField] private AudioClip _soundAtEnd;
    [SerializeField] private GameObject[] toDisable;
    [SerializeField] private GameObject[] toEnable;
    [SerializeField] private Color _toColor = Color.white;
    [SerializeField] private float _timeToChange = 1.5f;
    [SerializeField] private Ease _ease = Ease.OutSine;
    [SerializeField] private bool _isLoop;
    [SerializeField] private bool _isRandom;
    [SerializeField] private bool blockCamera;

    private SpriteRenderer _spriteRenderer;
    private Color _originalColor;
    private bool _isCameraBlocked;

    private Sequence _sequence;

    private void Awake()
    {
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        // The original colour is read on every enable; since OnDisable restores it, a later enable
        // starts from the same colour.
        _originalColor = _spriteRenderer.color;
        // Kills any tween still on the renderer so it can't overwrite the new one.
        _spriteRenderer.DOKill();

        if (_soundAtStart != null)
        {
            SoundManager.Play(_soundAtStart);
        }


        if (_isRandom)
        {
            // Random and loop modes never lock the camera or toggle objects.
            StartCoroutine(RandomColorChangeRoutine());
            return;
        }
        else
        {
            if (!_isLoop)
            {
                if (blockCamera)
                {
                    Singleton<CameraManager>.Instance.DisableMovement(true);
                    _isCameraBlocked = true;
                }

                // Toggles happen only when the tween completes. Disabling earlier kills it without
                // them and releases the camera.
                _spriteRenderer.DOColor(_toColor, _timeToChange).SetEase(_ease).OnComplete(() =>
                {
                    if (_soundAtEnd != null)
                    {
                        SoundManager.Play(_soundAtEnd);
                    }

                    if (blockCamera)
                    {
                        _isCameraBlocked = false;
                        Singleton<CameraManager>.Instance.EnableMovement();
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
                });
                return;
            }
            else
            {
                StartCoroutine(LoopColorChangeRoutine());
            }           
        }
        
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        _spriteRenderer.DOKill();
        _spriteRenderer.color = _originalColor;
        if (_isCameraBlocked)
        {
            _isCameraBlocked = false;
            Singleton<CameraManager>.Instance.EnableMovement();
        }
    }

    private IEnumerator LoopColorChangeRoutine()
    {
        while(true)
        {
            _spriteRenderer.DOColor(_toColor, _timeToChange).SetEase(_ease);
            // Waiting the full tween time before reversing keeps the two colour tweens from
            // overlapping.
            yield return new WaitForSeconds(_timeToChange);

            _spriteRenderer.DOColor(_originalColor, _timeToChange).SetEase(_ease);
            yield return new WaitForSeconds(_timeToChange);
        }
    }

    private IEnumerator RandomColorChangeRoutine()
    {
        Color originalColor = _spriteRenderer.color;
        Color.RGBToHSV(originalColor, out float h1, out float s1, out float v1);
        Color.RGBToHSV(_toColor, out float h2, out float s2, out float v2);
        while (true)
        {
            // Each channel is drawn between the start and target HSV values, for example a hue
            // between 0.1 and 0.6; alpha is drawn between the two alphas.
            _spriteRenderer.color = Random.ColorHSV(h1, h2, s1, s2, v1, v2, originalColor.a, _toColor.a);
            yield return new WaitForSeconds(_timeToChange);
        }
    }
}
