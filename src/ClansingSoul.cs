/*
 * Moves the object straight down at a fixed speed, destroys it after a set lifetime, and after a
 * random delay within a range resets its sprite tint to white while keeping the current alpha.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClansingSoul : MonoBehaviour
{
    [SerializeField]
    private float _velocity = 10f;
    [SerializeField]
    private float _timeToDestroy = 10f;
    [SerializeField]
    private float _chanceToNotBurried = 2f;
    [SerializeField]
    private float _minTimeToCleansed = 2f;
    [SerializeField]
    private float _maxTimeToCleansed = 5f;

    [SerializeField]
    private SpriteRenderer _spriteRenderer;

    private void Start()
    {
        // Destroying the object also ends its coroutine, so if the lifetime is shorter than the
        // random delay the tint change never happens.
        Destroy(gameObject, _timeToDestroy);
        
        StartCoroutine(CleansedRoutine());
    }

    private void Update()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y - _velocity * Time.deltaTime, transform.position.z);
    }

    private IEnumerator CleansedRoutine()
    {
        yield return new WaitForSeconds(Random.Range(_minTimeToCleansed, _maxTimeToCleansed));

        // Only RGB is replaced; alpha is copied from the current color so any transparency is
        // kept.
        _spriteRenderer.color = new Color(Color.white.r, Color.white.g, Color.white.b, _spriteRenderer.color.a);
    }
}
