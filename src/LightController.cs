/*
 * Animates a light that starts at its minimum intensity. By default it runs an endless eased yoyo
 * up to the maximum. In random mode it flickers between random intensities in that range.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LightController : MonoBehaviour
{
    [SerializeField]
    private Light _light;

    [SerializeField]
    private float _maxIntensity = 1.5f;

    [SerializeField]
    private float _minIntensity = 0.0f;

    [SerializeField]
    private float _duration = 3;

    [SerializeField]
    private Ease _ease = Ease.OutSine;

    [SerializeField]
    private bool _isRandom;

    private void Start()
    {
        _light.intensity = _minIntensity;
        if (_isRandom) {
            StartCoroutine(RandomLightRoutine());
        }
        else {
            _light.DOIntensity(_maxIntensity, _duration).SetLoops(-1, LoopType.Yoyo).SetEase(_ease);
        }
    }

    private IEnumerator RandomLightRoutine()
    {
        while (true) {
            _light.intensity = Random.Range(_minIntensity, _maxIntensity);
            // Each random intensity holds for a random time between zero and the duration.
            yield return new WaitForSeconds(Random.Range(0.0f, _duration));
        }
    }
}
