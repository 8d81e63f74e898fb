/*
 * Shakes this object's position from Start in an endless loop, each cycle lasting the set
 * duration.
 */
using UnityEngine;
using DG.Tweening;

public class Shaking : MonoBehaviour
{
    [SerializeField] private float _duration = 1f;

    private void Start()
    {
        transform
            .DOShakePosition(_duration, 1f, 10, 90, false, true)
            .SetLoops(-1);
    }
}
