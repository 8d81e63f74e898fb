/*
 * Subscribes to the FramesAnimator's frame event in Awake. Each time frame frameDisplayed is
 * reported, it toggles the listed objects, plays the sound at _volume, invokes call and requests a
 * state save.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(FramesAnimator))]
public class ToggleObjectsOnAnimationFrame : MonoBehaviour
{
    [SerializeField] private int frameDisplayed;

    [SerializeField] private GameObject[] toDisable;
    [SerializeField] private GameObject[] toEnable;
    [SerializeField] private AudioClip sound;

    [SerializeField] private float _volume = 1;
    [SerializeField] private UnityEvent call;

    private FramesAnimator framesAnimator;

    private void Awake()
    {
        framesAnimator = GetComponent<FramesAnimator>();
        framesAnimator.Event_FrameDisplayed += onFrameDisplayed;
    }

    private void onFrameDisplayed(int frame)
    {
        // This runs every time the animator reports that frame, not just the first time.
        if (frame != frameDisplayed)
        {
            return;
        }

        foreach (var obj in toDisable)
        {
            if (obj != null)
                obj.SetActive(false);
        }
        foreach (var obj in toEnable)
        {
            if (obj != null)
                obj.SetActive(true);
        }
        if (sound != null)
        {
            SoundManager.Play(sound, _volume);
        }
        call.Invoke();

        StateSaver.Save();
    }
}
