/*
 * Drives a snake puzzle in which the snake shows one of several exclusive states: awaking,
 * hissing, or one of the timed _snakeStages. Once stage 0 is showing, Update advances through the
 * stages by elapsed time until the last one holds. AwakeSnake, AnnoySnake and a failed PullLever
 * switch to another state and set _waitingToActive, so the timer stays paused until stage 0 is
 * shown again by ActivateSnake or a bell. Pulling the lever while the last stage shows opens the
 * door. Bells whose latest notes match _secretNotes play the dancing state for four seconds, with
 * Update paused meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SnakePuzzle : MonoBehaviour
{
    [SerializeField] private GameObject _snakeAwaking;
    [SerializeField] private GameObject _snakeHissing;
    [SerializeField] private GameObject _snakeSecretDancing;
    [SerializeField] private GameObject[] _snakeStages;
    [SerializeField] private GameObject _openDoor;
    [SerializeField] private GameObject _closedDoor;
    [SerializeField] private GameObject _lever;
    [SerializeField] private GameObject _leverPullAnim;
    [SerializeField] private AudioClip _solvedSound;
    [SerializeField] private AudioClip _pullLeverSound;
    [SerializeField] private GameObject _doorIconRed;

    [SerializeField] private float _timeInEachStage;
    [SerializeField] private float _startTimeOffset;
    [SerializeField] private List<char> _secretNotes = new List<char>() { 'D','C','E','A'};

    private float _lastActiveTime;
    private List<char> _notesSequence = new List<char>();
    private bool _waitingToActive;
    private bool _isDancing;

    private void Update()
    {
        if(_isDancing)
        {
            return;
        }
        if(_waitingToActive && _snakeStages[0].activeSelf)
        {
            _waitingToActive = false;
            // Backdating by _startTimeOffset shortens the first stage: with an offset of 1 and
            // _timeInEachStage of 3, stage 0 shows for 2 seconds.
            _lastActiveTime = Time.time - _startTimeOffset;
        }
        if(!_waitingToActive)
        {
            // With 7.5 s elapsed and 3 s per stage, this gives stage 2; Min clamps larger results
            // to the last stage, so the snake stays there.
            int calculatedStage = Mathf.FloorToInt((Time.time - _lastActiveTime) / _timeInEachStage);
            SetSnakeTo(_snakeStages[Mathf.Min(calculatedStage, _snakeStages.Length - 1)]);
        }
    }

    public void AwakeSnake()
    {
        SetSnakeTo(_snakeAwaking);
        _waitingToActive = true;
    }

    public void RingBell(string note)
    {
        ActivateSnake();

        // Only the first character of note is kept, so note must be non-empty; the loop then trims
        // from the front, keeping the last _secretNotes.Count notes.
        _notesSequence.Add(note[0]);
        while(_notesSequence.Count > _secretNotes.Count)
        {
            _notesSequence.RemoveAt(0);
        }
        if (_notesSequence.Count != _secretNotes.Count)
        {
            return;
        }

        // Compares the rolling window in order: with a secret of D,C,E,A, ringing A,D,C,E,A
        // matches once the trim drops the leading A.
        for(int i = 0; i < _notesSequence.Count; i++)
        {
            if(_notesSequence[i] != _secretNotes[i])
            {
                return;
            }
        }

        Debug.Log("SECRET ACTIVATED!");
        StartCoroutine(SecretDancingRoutine());      
    }

    private IEnumerator SecretDancingRoutine()
    {
        _isDancing = true;
        _snakeSecretDancing.SetActive(true);
        yield return new WaitForSeconds(4f);
        _isDancing = false;
        _snakeSecretDancing.SetActive(false);
        ActivateSnake();
    }

    public void ActivateSnake()
    {
        SetSnakeTo(_snakeStages[0]);
        _waitingToActive = true;
    }

    public void PullLever()
    {
        // Succeeds only while the final stage is showing; otherwise the snake hisses and the timer
        // waits for stage 0 again.
        if(_snakeStages[_snakeStages.Length-1].activeSelf)
        {
            _closedDoor.SetActive(false);
            _openDoor.SetActive(true);
            SoundManager.Play(_solvedSound);
            SoundManager.Play(_pullLeverSound);
            _lever.SetActive(false);
            _leverPullAnim.SetActive(true);
            AwakeSnake();
            _doorIconRed.SetActive(false);
        }
        else
        {
            SetSnakeTo(_snakeHissing);
            _waitingToActive = true;
        }
    }

    public void AnnoySnake()
    {
        SetSnakeTo(_snakeHissing);
        _waitingToActive = true;
    }

    /// <summary>
    /// Activates whichever of the awaking, hissing and stage objects equals snakeObj and
    /// deactivates the rest; any other object, such as the dancing one, hides them all.
    /// </summary>
    private void SetSnakeTo(GameObject snakeObj)
    {
        _snakeAwaking.SetActive(_snakeAwaking == snakeObj);
        _snakeHissing.SetActive(_snakeHissing == snakeObj);
        foreach (var snakeStage in _snakeStages)
        {
            snakeStage.SetActive(snakeStage == snakeObj);
        }
    }
}
