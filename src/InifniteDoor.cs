/*
 * When camera movement is allowed, a click on the door swaps two objects and moves the camera to
 * the target room. It then waits for that move to finish, jumps straight to the return room and
 * swaps two more objects.
 */
using System.Collections;
using UnityEngine;

public class InifniteDoor : MonoBehaviour
{
    [SerializeField]
    private Room targetRoom;
    [SerializeField]
    private Room returnRoom;
    [SerializeField]
    private GameObject toActivate;
    [SerializeField]
    private GameObject toDisactivate;
    [SerializeField]
    private GameObject _deactivateAtTrapEnd;
    [SerializeField]
    private GameObject _activateAtTrapEnd;

    private void OnMouseDown()
    {
        if (Singleton<CameraManager>.Instance.IsMovementEnabled)
        {
            StartCoroutine(GoToFakeRoom());
        }
    }

    private IEnumerator GoToFakeRoom()
    {
        toActivate.SetActive(true);
        toDisactivate.SetActive(false);
        Singleton<CameraManager>.Instance.MoveToRoom(targetRoom);

        // IsMovementEnabled turning true again is taken as the end of the MoveToRoom transition.
        while (!Singleton<CameraManager>.Instance.IsMovementEnabled)
        {
            yield return null;
        }

        Singleton<CameraManager>.Instance.MoveToRoomImmediately(returnRoom);

        _deactivateAtTrapEnd.SetActive(false);
        _activateAtTrapEnd.SetActive(true);
    }
}
