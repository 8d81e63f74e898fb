/*
 * Flickers a light by setting a random intensity between the minimum and maximum at random
 * intervals of up to _maxTimeToChangeLight seconds. When the component is disabled, the intensity
 * drops back to the minimum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DancingFire : MonoBehaviour
{
    [SerializeField]
    private float _maxTimeToChangeLight = 0.5f;
    [SerializeField]
    private float _minLightIntensity = 0.8f;
    [SerializeField]
    private float _maxLightIntensity = 1.5f;

    [SerializeField]
    private Light _light;

    
    private void Start()
    {
        StartCoroutine(ChangeLightRoutine());
    }

    private void Update()
    {

    }

    private void OnDisable()
    {
        _light.intensity = _minLightIntensity;
    }

    private IEnumerator ChangeLightRoutine()
    {
        while (true)
        {
            _light.intensity = Random.Range(_minLightIntensity, _maxLightIntensity);
            // The 0 is promoted to float, so the float overload runs and the wait can be anywhere
            // from 0 to 0.5 seconds with the defaults.
            yield return new WaitForSeconds(Random.Range(0, _maxTimeToChangeLight));
        }
    }
}
