/*
 * Finishes a tablet puzzle once every OnButtons object is active: Update polls them and starts
 * Done a single time. Done removes the button clicks and starts each button's FramesAnimator. It
 * locks the camera and back button for 1.5 seconds, then jumps to targetRoom, swaps the listed
 * objects, hides itself and plays the sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TabletMiniGame : MonoBehaviour
{
    [SerializeField] private GameObject[] OnButtons;
    [SerializeField] private GameObject[] toDisable;
    [SerializeField] private GameObject[] toEnable;
    [SerializeField] private Room targetRoom;
    [SerializeField] private GameObject resetButton;
    [SerializeField] private AudioClip sound;
    private bool done;

    // Update is called once per frame
    void Update()
    {
        // done stops Done from starting again on later frames.
        if (done)
            return;

        foreach (var item in OnButtons)
        {
            if (!item.activeSelf)
            {
                // One inactive button ends this frame's check; an empty OnButtons list completes
                // at once.
                return;
            }
        }
        done = true;
        StartCoroutine(Done());
    }

    private IEnumerator Done()
    {
        PRISATORGameJUCall.GetInstance().logi("TabletMiniGame Done");
        foreach (var item in OnButtons)
        {
            // Removing the parent TabletButton stops further clicks from toggling the finished
            // buttons.
            Destroy(item.GetComponentInParent<TabletButton>());
            item.GetComponent<FramesAnimator>().enabled = true;
        }
        Singleton<BackButton>.Instance.SetEnabled(false);
        resetButton.SetActive(false);

        Singleton<CameraManager>.Instance.DisableMovement(true);
        yield return new WaitForSeconds(1.5f);
        Singleton<CameraManager>.Instance.EnableMovement();
        Singleton<BackButton>.Instance.SetEnabled(true);

        Singleton<CameraManager>.Instance.MoveToRoomImmediately(targetRoom);

        foreach (var item in toDisable)
        {
            item.SetActive(false);
        }
        foreach (var item in toEnable)
        {
            item.SetActive(true);
        }
        gameObject.SetActive(false);
        SoundManager.Play(sound);

        Analytics.SendEvent("Game:DoorMiniGame:Finished");
    }
}
