/*
 * Warns the dog and swaps the still stalactite for a shaking one; a later check shows the building
 * stalactite only if the dog survived.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StalactiteManager : MonoBehaviour
{
    [SerializeField] private GameObject _stalactite;
    [SerializeField] private GameObject _shakingStalactite;
    [SerializeField] private GameObject _BuildingStalactite;
    [SerializeField] private Dog _dog;

    public void StartFall()
    {
        _dog.Warn();
        _stalactite.SetActive(false);
        _shakingStalactite.SetActive(true);
    }

    public void CheckDog()
    {
        StartCoroutine(CheckDogRoutine());
    }

    private IEnumerator CheckDogRoutine()
    {
        // Death is sampled before the two-second wait, so later changes to the dog don't alter the
        // outcome.
        bool died = _dog.CheckDeath();
        yield return new WaitForSeconds(2);
        if (!died)
        {
            _BuildingStalactite.SetActive(true);
        }
    }
}
