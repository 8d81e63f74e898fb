/*
 * Makes the object pulse in scale forever: a DOTween scale shake with a fixed duration, strength
 * and vibrato, then a random pause of 3 to 7 seconds by default before the next shake.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chest : MonoBehaviour
{
    [SerializeField]
    private float _shakeDuration = 1f;
    [SerializeField]
    private float _shakeStrength = 0.05f;
    [SerializeField]
    private int _shakeVibrato = 10;
    [SerializeField]
    private Ease _ease = Ease.OutQuad;
    [SerializeField]
    private float _delayDurationMin = 3f;
    [SerializeField]
    private float _delayDurationMax = 7f;


    private void Start()
    {
        StartCoroutine(ShakeRoutine());
    }

    private IEnumerator ShakeRoutine()
    {
        while (true)
        {
            transform.DOShakeScale(_shakeDuration, _shakeStrength, _shakeVibrato).SetEase(_ease);

            // The pause counts from the start of the shake, so with the defaults the 1-second
            // shake ends well before the next one begins.
            yield return new WaitForSeconds(Random.Range(_delayDurationMin, _delayDurationMax));
        }
    }
}
