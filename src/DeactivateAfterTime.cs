/*
 * Turns the object off _seconds after each time it is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeactivateAfterTime : MonoBehaviour
{
    [SerializeField]
    private float _seconds;


    private void OnEnable()
    {
        // Deactivating the object stops the coroutine, so every re-enable starts a fresh timer.
        StartCoroutine(DeactivateRoutine());
    }

    private IEnumerator DeactivateRoutine()
    {
        yield return new WaitForSeconds(_seconds);
        gameObject.SetActive(false);
    }
}
