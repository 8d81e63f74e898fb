/*
 * Moves the camera between Room objects, either by a tween timed by distance or by a jump, and
 * keeps one room activated at a time. A shared canMove flag gates every move. DisableMovement and
 * EnableMovement set that flag and the mouse wait mode, and other scripts read it to block input.
 * Position, the flag and the room name are saved to UserData on each StateSaver save event and
 * restored in Start.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CameraManager : Singleton<CameraManager>
{
    [SerializeField] float MoveSpeed;
    [SerializeField] Room InitialRoom;
    [SerializeField] TextMeshProUGUI _bookUnlockedText;
    [SerializeField] GameObject _bookIcon;
    
    bool canMove = true;
    bool _shouldShowHourglass;

    /// <summary>
    /// Offset added to the room position whenever the camera is placed in a room.
    /// </summary>
    private static readonly Vector3 PixelPerfectDelta = new Vector3(-0.1f, 0.1f, 0);

    Room activeRoom;
    Tween _cameraShakeTween;
    
    public void MoveToRoom(Room room)
    {
        if (canMove)
        {
            transform.DOKill();
            // Travel time grows with distance: 20 units at a MoveSpeed of 10 gives a 2 second
            // tween.
            float duration = Vector3.Distance(transform.position + PixelPerfectDelta, room.transform.position) / MoveSpeed;
            // No hourglass is shown during travel; the room switch and the save happen only when
            // the tween completes.
            DisableMovement(false);
            transform.DOMove(room.transform.position + PixelPerfectDelta, duration).OnComplete(() =>
            {
                EnableMovement();
                SetRoom(room);
                StateSaver.Save();
            });
        }
    }
    
    public void MoveToRoomImmediately(Room room)
    {
        if (canMove)
        {
            transform.DOKill();
            transform.position = room.transform.position + PixelPerfectDelta;
            SetRoom(room);
            StateSaver.Save();
        }
    }

    private void SetRoom(Room newActiveRoom)
    {
        // Only a real change deactivates the old room and activates the new one; either side may
        // be missing.
        if (newActiveRoom != activeRoom)
        {
            if (activeRoom)
            {
                activeRoom.Disactivate();
            }
            if (newActiveRoom)
            {
                newActiveRoom.Activate();
            }
        }
        activeRoom = newActiveRoom;
    }

    public void DisableMovement(bool isShowingHourglass = true)
    {
        if (MouseManager.Instance != null)
            MouseManager.Instance.SetWaitMode(true);
        _shouldShowHourglass = isShowingHourglass;
        canMove = false;
    }

    public void EnableMovement()
    {
        if (MouseManager.Instance != null)
            MouseManager.Instance.SetWaitMode(false);
        canMove = true;
        StateSaver.Save();
    }

    public bool IsMovementEnabled => canMove;

    /// <summary>
    /// True only while movement is blocked by a caller that asked for the hourglass; MoveToRoom
    /// passes false.
    /// </summary>
    public bool IsShowHourglass => !canMove && _shouldShowHourglass;

    void Start()
    {
        _bookUnlockedText.text = "";
        
        // Restores state only once a save exists. The room is found by GameObject name, and
        // InitialRoom below is used if no room is found.
        if (UserData.GetInt("SaveSate-Camera", 0) == 1)
        {
            transform.position = new Vector3(UserData.GetFloat("SaveSate-Camera-X", 0), UserData.GetFloat("SaveSate-Camera-Y", 0), UserData.GetFloat("SaveSate-Camera-Z", 0));
            canMove = (UserData.GetInt("SaveSate-Camera-CanMove", 0) == 1);
            
            GameObject room = GameObject.Find(UserData.GetString("SaveSate-Camera-Room", "None"));
            if (room)
            {
                activeRoom = room.GetComponent<Room>();
            }
            
            if (activeRoom)
            {
                activeRoom.Activate();
            }
        }
        
        if (!activeRoom)
        {
            activeRoom = InitialRoom;
            activeRoom.Activate();
        }
        
        StateSaver.PerformStateSave += PerformStateSave;
    }

    void OnDestroy()
    {
        StateSaver.PerformStateSave -= PerformStateSave;
    }

    private void PerformStateSave()
    {
        UserData.SetInt("SaveSate-Camera", 1);
        UserData.SetFloat("SaveSate-Camera-X", transform.position.x);
        UserData.SetFloat("SaveSate-Camera-Y", transform.position.y);
        UserData.SetFloat("SaveSate-Camera-Z", transform.position.z);
        UserData.SetInt("SaveSate-Camera-CanMove", canMove ? 1 : 0);
        UserData.SetString("SaveSate-Camera-Room", activeRoom ? activeRoom.gameObject.name : "Start");
    }

    public Room ActiveRoom => activeRoom;
    public string CurrentRoomName => activeRoom ? activeRoom.gameObject.name : "Start";

    public void ShakeCamera(float duration)
    {
        // Completing a running shake before killing it leaves the transform at the shake's end
        // state instead of mid-shake.
        if (_cameraShakeTween != null && _cameraShakeTween.IsComplete() == false)
        {
            _cameraShakeTween.Kill(true);
        }

        _cameraShakeTween = transform.DOShakePosition(duration).OnComplete(() =>
                {
                    _cameraShakeTween = null;
                });
    }

    public void ClearUpperMessage()
    {
        ShowUpperMessage("", 0, 0);
    }
    
    public void ShowUpperMessage(string message, float showTime, float fadeTime)
    {
        // Cancels any earlier message routine, the only coroutine this class starts, so its
        // pending fade cannot clear the new text.
        StopAllCoroutines();
        StartCoroutine(ShowUpperMessageRoutine(message, showTime, fadeTime));
    }

    private IEnumerator ShowUpperMessageRoutine(string message, float showTime, float fadeTime)
    {
        _bookUnlockedText.color = Color.white;
        _bookUnlockedText.DOKill();
        _bookUnlockedText.text = message;

        // Text stays white for showTime seconds, then fades to clear over fadeTime and is emptied.
        yield return new WaitForSeconds(showTime);

        _bookUnlockedText.DOColor(Color.clear, fadeTime);

        yield return new WaitForSeconds(fadeTime);

        _bookUnlockedText.text = "";
        _bookUnlockedText.DOKill();
    }

    public void ShowBookIcon()
    {
        _bookIcon.SetActive(true);
    }
}
