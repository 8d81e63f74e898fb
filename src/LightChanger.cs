/*
 * Pulses a light forever by tweening its intensity to the end value and back, using yoyo loops
 * with the chosen ease.
 */
using DG.Tweening;
using UnityEngine;

public class LightChanger : MonoBehaviour
{
    [SerializeField]
    private Light _light;
    [SerializeField]
    private float _endIntensity = 1.5f;

    [SerializeField]
    private float _duration = 1.0f;

    [SerializeField]
    private Ease _ease;


    // Start is called before the first frame update
    void Start()
    {
        _light.DOIntensity(_endIntensity, _duration).SetEase(_ease).SetLoops(-1, LoopType.Yoyo);
    }
}
