/*
 * While enabled, moves each floating part up by the set height and back down forever in a yoyo
 * loop with the chosen ease.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// animate the spaceship that floats up and down
/// </summary>
public class ShipFloater : MonoBehaviour
{
    [SerializeField] private float _height = 5f;
    [SerializeField] private float _duration = 1f;
    [SerializeField] private DG.Tweening.Ease _ease = DG.Tweening.Ease.InOutSine;
    [SerializeField] private bool _isSnapping = true;
    [SerializeField] private GameObject[] _floatingParts;

    private void OnEnable()
    {
        foreach (var floatingPart in _floatingParts)
        {
            floatingPart.transform
                .DOLocalMoveY(floatingPart.transform.localPosition.y + _height, _duration, _isSnapping)
                .SetLoops(-1, DG.Tweening.LoopType.Yoyo)
                .SetEase(_ease);
        }
    }

    private void OnDisable()
    {
        foreach (var floatingPart in _floatingParts)
        {
            // Restarting puts each part back at its start before the tween is killed, so
            // re-enabling floats it from its original height.
            floatingPart.transform.DORestart();
            floatingPart.transform.DOKill();
        }
    }
}
