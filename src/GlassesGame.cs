/*
 * Runs a shell game with three glasses. The first click covers them and makes ten random swaps of
 * neighbouring glasses; the player must then uncover the glasses in index order 0, 1, 2. A wrong
 * pick uncovers all of them and waits for a new click to shuffle again, and the third right pick
 * runs Solved. _waitingForFirstClick and _waitingForGlassClick carry the state between clicks and
 * the shuffle coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class GlassesGame : MonoBehaviour
{
    [SerializeField] private Transform[] _glasses;
    [SerializeField] private GameObject[] _glassesBlacks;
    [SerializeField] private GameObject[] _toEnableWhenSolved;
    [SerializeField] private GameObject[] _toDisableWhenSolved;
    [SerializeField] private AudioClip _solvedSound;
    [SerializeField] private AudioClip _wrongSound;
    [SerializeField] private AudioClip _showSound;
    [SerializeField] private AudioClip _hideSound;
    [SerializeField] private AudioClip _moveSound;
    
    [SerializeField] private GameObject _doneIndicator;
    
    
    private Vector3[] _startPositions;
    
    private bool _waitingForFirstClick;
    private int _waitingForGlassClick;

    private void Start()
    {
        PRISATORGameJUCall.GetInstance().logi("GlassesGame Start");
        // Only three start positions are stored, so _glasses needs exactly three entries for
        // ResetGlasses to index them.
        _startPositions = new[]
        {
            _glasses[0].localPosition,
            _glasses[1].localPosition,
            _glasses[2].localPosition,
        };
        ResetGlasses();
    }

    public void ResetGlasses()
    {
        // Stopping the shuffle and killing tweens before restoring positions keeps a running swap
        // from moving a glass after it is placed back.
        StopAllCoroutines();
        for(int i = 0; i < _glasses.Length; i++)
        {
            _glasses[i].DOKill();
            _glasses[i].localPosition = _startPositions[i];
            _glassesBlacks[i].SetActive(false);
        }
        _waitingForFirstClick = true;
        _waitingForGlassClick = -1;
    }

    public void GlassClicked(int glass)
    {
        if (_doneIndicator.activeSelf)
            return;

        if (_waitingForFirstClick)
        {
            _waitingForFirstClick = false;
            // The coroutine runs up to its first yield here and sets _waitingForGlassClick to -1,
            // so this starting click never counts as a pick.
            StartCoroutine(Shuffle());
        }

        // -1 means no picks are accepted, as during the shuffle; 0 to 2 is the index of the glass
        // that must be uncovered next. Clicking an already uncovered glass is ignored.
        if (_waitingForGlassClick >= 0)
        {
            if (_glassesBlacks[glass].activeSelf == false)
                return;

            if (glass == _waitingForGlassClick)
            {
                SoundManager.Play(_showSound, 0.5f);
                _glassesBlacks[glass].SetActive(false);
                _waitingForGlassClick++;
                if (_waitingForGlassClick == 3)
                {
                    Solved();
                }
            }
            else
            {
                Wrong();
            }
        }
    }

    private void Wrong()
    {
        SoundManager.Play(_wrongSound);
        foreach (var glass in _glassesBlacks)
        {
            glass.SetActive(false);
        }

        _waitingForFirstClick = true;
        _waitingForGlassClick = -1;
    }

    private void Solved()
    {
        SoundManager.Play(_solvedSound);
        foreach (var clue in _toDisableWhenSolved)
        {
            clue.SetActive(false);
        }

        foreach (var clue in _toEnableWhenSolved)
        {
            clue.SetActive(true);
        }
        _waitingForFirstClick = true;
    }

    private IEnumerator Shuffle()
    {
        CameraManager.Instance.DisableMovement(true);
        _waitingForGlassClick = -1;
        SoundManager.Play(_hideSound);
        foreach (var glass in _glassesBlacks)
        {
            glass.SetActive(true);
        }
        
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds(0.25f);
            var from = Random.Range(0, 3);
            // Picks a neighbour to the left or right, wrapping at the ends: from 2, a step right
            // gives 3, which becomes 0, so the two outer glasses swap.
            var to = from + (Random.Range(0,2) * 2 - 1);
            if (to < 0)
                to = 2;
            if (to > 2)
                to = 0;

            var glassFrom = _glasses[from];
            var glassTo = _glasses[to];
            var spritesSortings = new Dictionary<SpriteRenderer, int>();
            // The glass at from drops 10 sorting orders and the other rises 10, so one draws in
            // front of the other while they cross; the saved orders are restored after the swap.
            foreach (var sprite in glassFrom.GetComponentsInChildren<SpriteRenderer>())
            {
                spritesSortings.Add(sprite, sprite.sortingOrder);
                sprite.sortingOrder -= 10;
            }

            foreach (var sprite in glassTo.GetComponentsInChildren<SpriteRenderer>())
            {
                spritesSortings.Add(sprite, sprite.sortingOrder);
                sprite.sortingOrder += 10;
            }            
            
            SoundManager.Play(_moveSound);
            // Both glasses swap X over 0.5 seconds. Each Y move runs 0.25 seconds out and back, so
            // the hop lasts as long as the swap, with the front glass dipping to y -24.
            yield return DOTween.Sequence()
                .Join(glassFrom.DOLocalMoveX(glassTo.localPosition.x, 0.5f))
                .Join(glassTo.DOLocalMoveX(glassFrom.localPosition.x, 0.5f))
                .Join(glassFrom.DOLocalMoveY(0, 0.25f).SetLoops(2, LoopType.Yoyo))
                .Join(glassTo.DOLocalMoveY(-24, 0.25f).SetLoops(2, LoopType.Yoyo))
                .WaitForCompletion();

            foreach (var sprite in spritesSortings)
            {
                sprite.Key.sortingOrder = sprite.Value;
            }
        }

        // Picks are accepted from here on, starting with glass 0.
        _waitingForGlassClick = 0;
        CameraManager.Instance.EnableMovement();
    }
}
