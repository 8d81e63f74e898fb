/*
 * Each time it is enabled, plays one stalactite fall: it warns the dog, shakes side to side, drops
 * with an accelerating ease, then shows the breaking object and asks the dog whether it died.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class FallingStalactite : MonoBehaviour
{
    [SerializeField]
    private GameObject _stalactite;
    [SerializeField]
    private GameObject _BreakingStalactite;
    [SerializeField]
    private GameObject _endStalactite;
    [SerializeField]
    private Dog _dog;
    [SerializeField]
    private float _fallY;

    private void OnEnable()
    {
        StartCoroutine(Fall());
    }

    private IEnumerator Fall()
    {
        _dog.Warn();
        yield return transform.DOLocalMoveX(2.0f, 0.125f, true).SetRelative(true).SetLoops(4, LoopType.Yoyo).WaitForCompletion();
        yield return transform.DOLocalMoveY(_fallY, 0.25f).SetEase(Ease.InCubic).WaitForCompletion();
        _BreakingStalactite.SetActive(true);
        // If the dog survived, after one second this falling copy moves back to the resting
        // stalactite's position and hides, and the resting one reappears. Otherwise the end
        // stalactite is shown.
        if (!_dog.CheckDeath())
        {
            yield return new WaitForSeconds(1f);
            transform.localPosition = _stalactite.transform.localPosition;
            gameObject.SetActive(false);
            _stalactite.SetActive(true);            
        }
        else
        {
            gameObject.SetActive(false);
            _endStalactite.SetActive(true);
        }
    }
}
