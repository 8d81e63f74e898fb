/*
 * A click on the drum plays its sound, pulses its scale, flashes it yellow, then fires a
 * configurable event.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class Drum : MonoBehaviour
{
    [SerializeField]
    private AudioClip _drumSound;

    [SerializeField]
    private UnityEvent call;

    private SpriteRenderer _spriteRenderer;
    private Color _originalColor;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _originalColor = _spriteRenderer.color;
    }

    private void OnMouseDown()
    {
        SoundManager.Play(_drumSound, 1f);

        // Killing the running tweens and resetting color and scale keeps rapid clicks from
        // stacking pulses or leaving the drum enlarged or tinted.
        DOTween.Kill(transform);
        DOTween.Kill(_spriteRenderer);

        _spriteRenderer.color = _originalColor;
        transform.localScale = Vector3.one;
        // A Yoyo with two loops goes to 1.2 and back in 0.2 seconds in all; the color flash takes
        // 0.1 seconds.
        transform.DOScale(1.2f, 0.1f).SetLoops(2, LoopType.Yoyo);
        _spriteRenderer.DOColor(Color.yellow, 0.05f).SetLoops(2, LoopType.Yoyo);

        call.Invoke();
    }
}
