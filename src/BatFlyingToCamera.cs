/*
 * Grows the object to a uniform scale over the set duration and ease, then deactivates it.
 */
using DG.Tweening;
using UnityEngine;

public class BatFlyingToCamera : MonoBehaviour
{
    [SerializeField]
    private Ease _ease = Ease.Linear;

    [SerializeField]
    private float _duration = 1f;

    [SerializeField]
    private float _scale = 10f;

    private void Start()
    {
        transform.DOScale(_scale, _duration)
            .SetEase(_ease)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
    }
}
