/*
 * Swings the cloud back and forth between local x = -_destX and +_destX. The starting direction is
 * picked once by a coin flip, and each loop picks one random duration that both legs use.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudInDiningRoom : MonoBehaviour
{
    [SerializeField]
    private float _destX = 100f;
    [SerializeField]
    private float _minDuration = 15f;
    [SerializeField]
    private float _maxDuration = 20f;
    [SerializeField]
    private Ease _ease = Ease.Linear;

    private bool _isGoRight;

	private IEnumerator Start()
    {
        _isGoRight = Random.Range(0, 2) == 0;

        while (true)
        {
            var randDuration = Random.Range(_minDuration, _maxDuration);

            transform.DOLocalMoveX((_isGoRight ? -1 : 1) * _destX, randDuration).SetEase(_ease);
            // Waiting exactly the tween duration lets each leg finish before the reverse leg
            // starts, so the two tweens never overlap.
            yield return new WaitForSeconds(randDuration);

            transform.DOLocalMoveX((_isGoRight ? 1 : -1) * _destX, randDuration).SetEase(_ease);
            yield return new WaitForSeconds(randDuration);
        }
    }
}
