/*
 * Checks the target books each frame. Once they all share the same active state, it plays a solve
 * sequence a single time. Camera movement is locked while the out books are hidden and the in
 * books shown. Movement is then restored, the configured objects swap and a finish analytics event
 * is sent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Library : MonoBehaviour
{
    [SerializeField]
    private GameObject[] targetBooks;

    [SerializeField]
    private GameObject[] inBooks;

    [SerializeField]
    private GameObject[] outBooks;

    [SerializeField]
    private GameObject[] toDisable;
    [SerializeField]
    private GameObject[] toEnable;

    [SerializeField]
    private AudioClip _bookInSound;

    [SerializeField]
    private AudioClip _riddleSolvedSound;
    [SerializeField]
    private AudioClip _libraryDownSound;

    private bool done = false;
    private bool _doneRoutineHappenedOneTime;

    private void Update()
    {
        if (done) {
            return;
        }

        // Each book is compared with the first one, so all active and all inactive both count as
        // solved.
        var firstValue = targetBooks[0].activeSelf;
        foreach(var item in targetBooks)
        {
            if (item.activeSelf != firstValue)
            {
                return;
            }
        }
        // The flag stops later frames, which still see a solved state, from starting the sequence
        // again.
        if (!_doneRoutineHappenedOneTime) {
            StartCoroutine(Done());
            _doneRoutineHappenedOneTime = true;
        }

        return;
    }

    private IEnumerator Done()
    {        
        SoundManager.Play(_riddleSolvedSound, 1.0f);
        CameraManager.Instance.DisableMovement(true);
        // The two 0.75 second waits space out the solve, book and library sounds while the camera
        // is locked.
        yield return new WaitForSeconds(0.75f);        
        SoundManager.Play(_bookInSound, 1.0f);

        for (int i = 0; i < inBooks.Length; i++) {
            inBooks[i].SetActive(true);
        }
        for (int i = 0; i < outBooks.Length; i++) {
            outBooks[i].SetActive(false);
        }

        yield return new WaitForSeconds(0.75f);
        CameraManager.Instance.EnableMovement();
        SoundManager.Play(_libraryDownSound, 1.0f);

        foreach (var item in toDisable)
        {
            item.gameObject.SetActive(false);
        }

        foreach(var item in toEnable) {
            item.gameObject.SetActive(true);
        }
        Analytics.SendEvent("Game:LibraryMiniGame:Finished");
    }
}
