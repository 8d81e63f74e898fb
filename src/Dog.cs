/*
 * Walks the dog back and forth between _leftX and _rightX, using the walk animation that matches
 * its direction. Clicking it turns it around and plays a bark animation and sound, and walking
 * pauses for _barkTime. CheckDeath, which other code calls, kills the dog if it is within
 * _deadlyDistance of _deadlyX.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dog : MonoBehaviour
{
    [SerializeField]
    private FramesAnimation _walkRightAnim;
    [SerializeField]
    private FramesAnimation _walkLeftAnim;
    [SerializeField]
    private FramesAnimation _barkAnim;
    [SerializeField]
    private float _volume = 0.35f;
    [SerializeField]
    private AudioClip _barkSound;

    [SerializeField]
    private float _leftX;
    [SerializeField]
    private float _rightX;
    [SerializeField]
    private float _deadlyX;
    [SerializeField]
    private float _deadlyDistance;

    [SerializeField]
    private float _walkSpeed;
    [SerializeField]
    private float _barkTime;

    [SerializeField]
    private GameObject[] _toEnableOnDeath;
    [SerializeField]
    private AudioClip _dogCrushSound;

    private FramesAnimator _framesAnimator;
    /// <summary>
    /// 1 means moving right and -1 left; it only ever holds these two values because it is only
    /// negated.
    /// </summary>
    private int _direction = 1;
    private bool _isBarking;


    private void Start()
    {
        _framesAnimator = GetComponent<FramesAnimator>();
    }

    private void Update()
    {
        if (_isBarking)
            return;

        // The move happens before the bound check, so the dog can pass a limit by one frame's step
        // before it turns.
        transform.localPosition += Vector3.right * _direction * _walkSpeed * Time.deltaTime;

        // Turning only when the dog is past the limit in its current direction stops it from
        // flipping every frame while it is outside the range.
        if ((_direction == 1 && transform.localPosition.x > _rightX) || (_direction == -1 && transform.localPosition.x < _leftX))
            _direction *= -1;

        // The walk animation is set again every frame to match the current direction.
        if (_direction == 1)
            _framesAnimator.SetAnimation(_walkRightAnim, false);
        if (_direction == -1)
            _framesAnimator.SetAnimation(_walkLeftAnim, false);
    }

    private void OnMouseDown()
    {
        // The flag stops clicks during a bark from starting more bark coroutines.
        if (!_isBarking)
            StartCoroutine(Bark());
    }

    private IEnumerator Bark()
    {
        _isBarking = true;
        // Flipped right away, so after the bark the dog walks the opposite way.
        _direction *= -1;
        _framesAnimator.SetAnimation(_barkAnim, true);
        SoundManager.Play(_barkSound, _volume);

        yield return new WaitForSeconds(_barkTime);
        _isBarking = false;
    }

    public void Warn()
    {

    }

    public bool CheckDeath()
    {
        // With _deadlyX 10 and _deadlyDistance 3, any x from 7 to 13 kills the dog; deactivating
        // it ends its updates, and returning true tells the caller.
        if (Mathf.Abs(transform.localPosition.x - _deadlyX) <= _deadlyDistance)
        {
            SoundManager.Play(_dogCrushSound, 0.5f);

            foreach (var obj in _toEnableOnDeath)
                obj.SetActive(true);
            gameObject.SetActive(false);
            return true;
        }
        return false;
    }
}
