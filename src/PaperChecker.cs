/*
 * Acts as a one-shot check each time it is enabled. If a circle has been drawn, it plays a success
 * sound, swaps the closed door for the open one and shows the wall clue. Otherwise it clears the
 * drawing and shows the paper sliding out. It then disables itself so the next enable repeats the
 * check.
 */
using UnityEngine;

public class PaperChecker : MonoBehaviour
{
    [SerializeField]
    private AudioClip _successSound;

    [SerializeField]
    private GameObject _closeDoor;

    [SerializeField]
    private GameObject _openDoor;
    [SerializeField]
    private GameObject _clueOnWallAnim;
    [SerializeField]
    private GameObject _clueOnWallToDelete;
    [SerializeField]
    private GameObject _iconDoorRed;
    [SerializeField]
    private GameObject _slippingPaperOut;

    private void OnEnable()
    {
        if (Singleton<ScribbleDrawing>.Instance.IsThereDrawing &&
            Singleton<ScribbleDrawing>.Instance.IsCircle())
        {
            SoundManager.Play(_successSound, 1);
            _closeDoor.SetActive(false);
            _openDoor.SetActive(true);
            _clueOnWallAnim.SetActive(true);
            _clueOnWallToDelete.SetActive(false);
            _iconDoorRed.SetActive(false);

        }
        else
        {
            Singleton<ScribbleDrawing>.Instance.Clear();
            _slippingPaperOut.SetActive(true);
        }

        gameObject.SetActive(false);
    }
}
