/*
 * Runs a bookworm pairs memory game over the holes under this object. ResetGame gathers their
 * worms, shuffles them and gives each consecutive pair a shared type. Each click brings a worm
 * out. On a second click, a matching pair stays idle and a mismatched pair goes back in. Clicks
 * are ignored during a reveal, and once every worm is idle they all party and the achievement
 * appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class MemoryGame : Singleton<MemoryGame>
{
     [SerializeField]
    private float _outTime = 1.0f;

    [SerializeField]
    private float _inTime = 1.0f;

    [SerializeField]
    private GameObject _achievement;

    public bool IsBusy { get; private set; }
    List<Bookworm> _worms = new List<Bookworm>();

    private Bookworm _firstWormSelected;


    public void ResetGame()
    {
        PRISATORGameJUCall.GetInstance().logi("MemoryGame ResetGame");
        // Stopping coroutines drops any reveal in progress, so the busy flag and the selection can
        // be cleared.
        StopAllCoroutines();
        IsBusy = false;
        _firstWormSelected = null;

        _worms.Clear();

        BookwormHole[] holes = GetComponentsInChildren<BookwormHole>();
        
        foreach (var hole in holes)
        {
            hole.Reset();
            _worms.Add(hole.Worm);
        }        


        ShuffleWormsList();
        SetTypeOfWorms();

    }

    private void ShuffleWormsList()
    {
        for (int i = 0; i < _worms.Count; i++) {
            Bookworm tmp = _worms[i];
            // Fisher–Yates shuffle: each slot swaps with a random slot at or after it.
            int randomIndex = UnityEngine.Random.Range(i, _worms.Count);
            _worms[i] = _worms[randomIndex];
            _worms[randomIndex] = tmp;
        } 
    }

    private void SetTypeOfWorms()
    {
        int index = 0;
        int type = 1;
        // Assigns types 1,1,2,2,... in shuffled order, so six worms form three random pairs; the
        // worm count must be even.
        while (index < _worms.Count) {
            _worms[index].Type = (Bookworm.BookwormType)type;
            _worms[index+1].Type = (Bookworm.BookwormType)type;
            index = index + 2;
            type++;
        }
    }

    public void HoleClicked(Bookworm worm)
    {
        if (IsBusy)
        {
            return;
        }
        StartCoroutine(HoleClickedRoutine(worm));
    }

    private System.Collections.IEnumerator HoleClickedRoutine(Bookworm worm)
    {
        IsBusy = true;
        worm.GetOut();
        yield return new WaitForSeconds(_outTime);

        if (_firstWormSelected == null)
        {
            _firstWormSelected = worm;
        }
        else
        {
            if (worm.Type == _firstWormSelected.Type)
            {
                _firstWormSelected.SetIdle();
                worm.SetIdle();
            }
            else
            {
                _firstWormSelected.GetIn();
                worm.GetIn();
                yield return new WaitForSeconds(_inTime);
            }

            _firstWormSelected = null;
        }
        IsBusy = false;
        CheckFinishAndParty();
    }


    private void CheckFinishAndParty()
    {
        // With no worms nothing fails this check, so the party and the achievement start at once.
        foreach (var worm in _worms)
        {
            if (!worm.IsIdle())
            {
                return;
            }
        }

        foreach (var worm in _worms) {
            worm.SetParty();
        }

        _achievement.SetActive(true);        
    }

}
