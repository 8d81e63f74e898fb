/*
 * When the placed chest is active, TryCrushing waits the configured delay, plays the crush sound,
 * hides the chest and enables each listed object.
 */
using System.Collections;
using UnityEngine;

public class WingedChestCrushing : MonoBehaviour
{
    [SerializeField] private GameObject _wingedChestPlaced;
    [SerializeField] private float _crushingDelay;
    [SerializeField] private GameObject[] _toEnable;
    [SerializeField] private AudioClip _crushSound;

    public void TryCrushing()
    {
        // The check is made only at call time, so each call made while the chest is active starts
        // its own coroutine.
        if (_wingedChestPlaced.activeSelf)
        {
            StartCoroutine(CurshIt());
        }
    }

    private IEnumerator CurshIt()
    {
        yield return new WaitForSeconds(_crushingDelay);

        SoundManager.Play(_crushSound, 1f);
        _wingedChestPlaced.SetActive(false);
        foreach (GameObject obj in _toEnable)
        {
            obj.SetActive(true);
        }
    }
}
