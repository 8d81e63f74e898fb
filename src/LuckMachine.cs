/*
 * Runs a three-reel slot machine. Roll picks the results, shows spinning reels, then stops them
 * one at a time after the configured delays, showing each result object and playing its sound. A
 * good-luck roll always lands on 0,0,0. The first time, it also turns on the won-state object,
 * waits, swaps the configured objects and plays the optional sound. Camera movement stays locked
 * from the start of a roll to its end.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class LuckMachine : MonoBehaviour
{
    /// <summary>
    /// Result index per reel. Each value selects that reel's result object and a sound from the
    /// shared result sounds.
    /// </summary>
    private int[] _results = new int[3];

    #region Magic Numbers
    [SerializeField]
    private GameObject _roll1;

    [SerializeField]
    private GameObject _roll2;

    [SerializeField]
    private GameObject _roll3;

    [Space]
    [SerializeField]
    private GameObject[] _results1;

    [SerializeField]
    private GameObject[] _results2;

    [SerializeField]
    private GameObject[] _results3;


    [Space]
    [SerializeField]
    private float _roll1StopTimeFromStart = 2.0f;

    [SerializeField]
    private float _roll2StopTimeFrom1 = 1.0f;

    [SerializeField]
    private float _roll3StopTimeFrom2 = 1.0f;

    /// <summary>
    /// While active, this object marks the prize as already won, so later good-luck rolls skip the
    /// reward.
    /// </summary>
    [Space]
    [SerializeField]
    private GameObject _isWonThePrizeState;

    [Header("In success:")]
    [SerializeField]
    private float _delayBeforeWinResults = 0.5f;

    [SerializeField]
    private GameObject[] toDisable;
    [SerializeField]
    private GameObject[] toEnable;

    [Space]
    [SerializeField]
    private AudioClip[] _resultsSounds;

    [SerializeField]
    private AudioClip sound;

    [SerializeField]
    private float volume = 1.0f;

    #endregion

    public void Roll(bool isGoodLuck)
    {
        StartCoroutine(RollRoutine(isGoodLuck));
    }

    private IEnumerator RollRoutine(bool isGoodLuck)
    {
        CameraManager.Instance.DisableMovement(true);
        
        GenerateRandomResult(isGoodLuck);
        StartRoll();

        yield return new WaitForSeconds(_roll1StopTimeFromStart);

        _roll1.SetActive(false);
        _results1[_results[0]].SetActive(true);
        SoundManager.Play(_resultsSounds[_results[0]], 1.0f);

        yield return new WaitForSeconds(_roll2StopTimeFrom1);

        _roll2.SetActive(false);
        _results2[_results[1]].SetActive(true);
        SoundManager.Play(_resultsSounds[_results[1]], 1.0f);

        yield return new WaitForSeconds(_roll3StopTimeFrom2);

        _roll3.SetActive(false);
        _results3[_results[2]].SetActive(true);
        SoundManager.Play(_resultsSounds[_results[2]], 1.0f);


        if (isGoodLuck && !_isWonThePrizeState.activeInHierarchy) {
            _isWonThePrizeState.SetActive(true);
            yield return new WaitForSeconds(_delayBeforeWinResults);
            

            foreach (var item in toDisable)
            {
                if (item != null)
                {
                    item.SetActive(false);
                }
            }

            foreach (var item in toEnable)
            {
                if (item != null)
                {
                    item.SetActive(true);
                }
            }

            if (sound != null){
                SoundManager.Play(sound, volume);
            }
        }

        CameraManager.Instance.EnableMovement();
    }

    private void StartRoll()
    {
        // Clears every result object on all reels. The loop length comes from reel one, so reels
        // two and three need at least as many entries.
        for(int i = 0; i < _results1.Length; i++)
        {
            _results1[i].SetActive(false);
            _results2[i].SetActive(false);
            _results3[i].SetActive(false);
        }

        _roll1.SetActive(true);
        _roll2.SetActive(true);
        _roll3.SetActive(true);
    }

    private void GenerateRandomResult(bool isGoodLuck)
    {
        if (isGoodLuck)
        {
            for (int i = 0 ; i < _results.Length; i++)
            {
                _results[i] = 0;
            }
        }
        else {
            // Rerolls until the reels are not all equal, so bad luck never shows three of a kind;
            // for example 3,3,3 is redrawn and 3,3,5 is kept.
            do
            {
                for (int i = 0; i < _results.Length; i++)
                {
                    // Values run from 0 to 6, so each result array and the sound array need at
                    // least seven entries.
                    _results[i] = Random.Range(0, 7);
                }
            } while (_results[0] == _results[1] && _results[1] == _results[2]);           
        }
    }
}
