/*
 * Runs a drag puzzle. Clicking the torch starts a drag that follows the pointer while keeping the
 * grab offset. Releasing the button, or touching an object named "Water", resets the torch with a
 * smoke puff. Touching "Final", as reported by TorchHitCollider, runs Done. Done plays the lit
 * animation, hides the torch, locks the camera and back button for 1.5 seconds, returns to
 * returnTarget and toggles objects. done blocks input and collisions afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Torch : MonoBehaviour {

    [SerializeField]
    GameObject[] toDisable;
    [SerializeField]
    GameObject[] toEnable;
    [SerializeField] private Room returnTarget;
    [SerializeField]
    AudioClip sound;
    [SerializeField]
    FramesAnimator finalFrameAnimator;
    [SerializeField]
    private GameObject smoke;

    [SerializeField] private GameObject _dragHandIcon;
    [SerializeField] private AudioClip _smokeDeadSound;
    [SerializeField] private AudioClip _turretLitSound;

    [SerializeField]
    private UnityEvent call;

    private Vector3 startPos;
    Vector3 mouseDelta;
    private bool dragging;
    private bool done;
    
    void Awake ()
{
        startPos = transform.localPosition;

        dragging = false;
        done = false;
    }
	
	void Update ()
{
        if (done)
			return;
		
		// Pressing Q runs Done directly, without any drag.
		if(Input.GetKeyDown(KeyCode.Q))
		{
            StartCoroutine(Done());
		}
		
        if(dragging)
        {
            transform.localPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition) + mouseDelta;
        }
        // Releasing the button anywhere during a drag counts as a loss, so the torch must reach
        // Final before the button is let go.
        if(Input.GetMouseButtonUp(0))
        {
            if (dragging)
                Lost();
        }
    }

    void OnMouseDown()
    {
        if (done)
            return;
        
        // Keeping the offset between torch and pointer stops the torch from snapping to the
        // cursor.
        mouseDelta = transform.localPosition - Camera.main.ScreenToWorldPoint(Input.mousePosition);
        dragging = true;
        _dragHandIcon.SetActive(false);
    }

    public void TorchCollision (Collider2D collision)
    {
		if (done)
			return;

		if (collision.gameObject.name == "Water")
        {
            Lost();
        }
        if(collision.gameObject.name == "Final")
        {
            StartCoroutine(Done());
        }
    }

    private void Lost()
    {
        SoundManager.Play(_smokeDeadSound);
        dragging = false;
        // The smoke appears where the torch was, before the torch snaps back to startPos.
        smoke.transform.localPosition = transform.localPosition;
        smoke.SetActive(true);
        transform.localPosition = startPos;

        Analytics.SendEvent("Game:LightMiniGame:Lost");
    }

    private IEnumerator Done ()
    {
        SoundManager.Play(_turretLitSound);
        // Set before the wait so Update and further collisions stop at once.
        done = true;
        dragging = false;
        finalFrameAnimator.enabled = true;
        GetComponent<SpriteRenderer>().enabled = false;
        Singleton<BackButton>.Instance.SetEnabled(false);

        Singleton<CameraManager>.Instance.DisableMovement(true);
        yield return new WaitForSeconds(1.5f);
        Singleton<CameraManager>.Instance.EnableMovement();
        Singleton<BackButton>.Instance.SetEnabled(true);

        Singleton<CameraManager>.Instance.MoveToRoomImmediately(returnTarget);

        if(sound != null)
            SoundManager.Play(sound);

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

        Analytics.SendEvent("Game:LightMiniGame:Finished");
    }
}
