/*
 * Moves a soul sprite right at _velocity, then after a random delay makes it rise at a fifth of
 * that speed; it is destroyed after _timeToDestroy seconds. A small share of souls are tinted
 * green and get a second, independent delay. Whichever timer ends first sets the rising flag.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyingSoul : MonoBehaviour
{
    [SerializeField]
    private float _velocity = 10f;
    [SerializeField]
    private float _timeToDestroy = 30f;
    [SerializeField]
    private float _chanceToNotBurried = 2f;

    [SerializeField]
    private float _minTimeToCheckNotBurried = 10f;
    [SerializeField]
    private float _maxTimeToCheckNotBurried = 13f;

    [SerializeField]
    private float _minTimeToGoUp = 10f;
    [SerializeField]
    private float _maxTimeToGoUp = 13f;

    [SerializeField]
    private SpriteRenderer _spriteRenderer;

    private bool _isGreen;
    private bool _isGoingUp;

    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, _timeToDestroy);
        StartCoroutine(GoUpRoutine());
        // _chanceToNotBurried is a percentage, so the default of 2 tints about 2 in 100 souls; the
        // original alpha is kept.
        if (UnityEngine.Random.Range(0f, 100f) <= _chanceToNotBurried)
        {
            _spriteRenderer.color = new Color(Color.green.r, Color.green.g, Color.green.b, _spriteRenderer.color.a);
            StartCoroutine(NotBurriedGoUpRoutine());
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Moves along one axis only: horizontally while _isGoingUp is false, vertically at
        // _velocity / 5 once it is set. With the defaults that is 10 units per second right, then
        // 2 units per second up.
        transform.position = new Vector3(transform.position.x + (_isGoingUp ? 0f : _velocity * Time.deltaTime), transform.position.y + (!_isGoingUp ? 0f : (_velocity / 5) * Time.deltaTime), transform.position.z);
    }

    private IEnumerator NotBurriedGoUpRoutine()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(_minTimeToCheckNotBurried, _maxTimeToCheckNotBurried));
        _isGoingUp = true;
    }

    private IEnumerator GoUpRoutine()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(_minTimeToGoUp, _maxTimeToGoUp));
        _isGoingUp = true;
    }
}
