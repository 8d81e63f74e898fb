/*
 * Runs a knock-answer puzzle on a door. A coroutine waits for the player's clicks to pause, counts
 * them and checks the count against the next step of the sequence. It then replies by knocking the
 * count for the following step. A wrong count restarts from the first step. Finishing every step
 * plays the solved sound, swaps the configured objects and ends the coroutine. Clicks count only
 * while the coroutine is collecting knocks and the gating object is active.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class KnockingDoor : MonoBehaviour
{
    [SerializeField]
    private float _punchSize = 0.1f;

    [SerializeField]
    private float _punchDuration = 0.1f;

    [SerializeField]
    private AudioClip _knockSound;

    [SerializeField]
    private AudioClip _knockPlayerSound;

    [SerializeField]
    private AudioClip _solvedSound;

    [SerializeField]
    private GameObject _punchDoorHelper;

    [SerializeField]
    private GameObject _isKnockingDoorActive;

    [SerializeField]
    private SpriteRenderer _punchDoorHelperSpriteRenderer;

    [SerializeField]
    private Color _punchColor;

    [SerializeField]
    private GameObject[] _toEnable;

    [SerializeField]
    private GameObject[] _toDisable;

    /// <summary>
    /// Expected player knock counts per step. With 1,2,3 the player knocks once and hears two
    /// knocks, knocks twice and hears three, then knocks three times to solve.
    /// </summary>
    private int[] _sequence = new int[]{1,2,3};
    /// <summary>
    /// True only while the coroutine is collecting player knocks, so clicks made during the door's
    /// reply are ignored.
    /// </summary>
    private bool _waitingForKnock;
    private int _posInSequence = 0;
    private float _maxTimeBetweenKnocks = 1.0f;
    private bool _knocked;

    private int _curKnocks = 0;
    private float _lastKnockTime = 0.0f;

    // Start is called before the first frame update
    IEnumerator Start()
    {
        while (true) {
            _curKnocks = 0;
            _waitingForKnock = true;
            // Waits for at least one knock and then for a full second with no further knock, so a
            // burst of clicks counts as one answer.
            while (_curKnocks == 0 || Time.time - _lastKnockTime < _maxTimeBetweenKnocks)
            {
                yield return null;
            }
            _waitingForKnock = false;
            if (_curKnocks == _sequence[_posInSequence])
            {
                _posInSequence++;
            }
            else {
                // Any wrong count resets to step 0, after which the door replies with a single
                // knock.
                _posInSequence=0;
            }

            if (_posInSequence >= _sequence.Length) {
                SoundManager.Play(_solvedSound, 1.0f);
                foreach(var item in _toEnable) {
                    item.SetActive(true);
                }

                foreach(var item in _toDisable) {
                    item.SetActive(false);
                }

                Debug.Log("SUCCESS!!");
                yield break;
            }

            else {
                // The door replies with as many knocks as the next expected count, each a 0.2
                // second punch and tint flash.
                for(int i = 0 ; i < _sequence[_posInSequence]; i++) {
                    SoundManager.Play(_knockSound, 1.0f);
                    _punchDoorHelper.transform.DOPunchScale(new Vector3(_punchSize, _punchSize, 0), _punchDuration);
                    _punchDoorHelperSpriteRenderer.color = _punchColor;
                    yield return new WaitForSeconds(0.1f); //Wait for punch to end
                    _punchDoorHelperSpriteRenderer.color = Color.white;
                    yield return new WaitForSeconds(0.1f);
                }                
            }
        }
    }

    private void OnMouseDown() {
        if (!_isKnockingDoorActive.activeInHierarchy) {
            return;
        }

        if (_waitingForKnock) {
            _curKnocks++;
            SoundManager.Play(_knockPlayerSound, 1.0f);
            _lastKnockTime = Time.time;
        }
    }

    public void DoorKnocked() {
        StartCoroutine(DoorKnockedRoutine());
    }

    IEnumerator DoorKnockedRoutine() { 
        SoundManager.Play(_knockSound, 1.0f);
        _punchDoorHelper.transform.DOPunchScale(new Vector3(_punchSize, _punchSize, 0), _punchDuration);
        _punchDoorHelperSpriteRenderer.color = _punchColor;
        yield return new WaitForSeconds(0.1f); //Wait for punch to end
        _punchDoorHelperSpriteRenderer.color = Color.white;
        yield return new WaitForSeconds(0.1f);       
    }
}
