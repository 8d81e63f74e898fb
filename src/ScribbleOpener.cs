/*
 * When enabled, deactivates itself at once, shows the feather and whichever paper fits whether a
 * drawing exists, then moves the camera straight to the scribble room.
 */
using UnityEngine;

public class ScribbleOpener : MonoBehaviour
{
    [SerializeField] private GameObject _feather;
    [SerializeField] private GameObject _blankPaper;
    [SerializeField] private GameObject _scribbledPaper;
    [SerializeField] private Room _scribbleRoom;

    private void OnEnable()
    {
        gameObject.SetActive(false);
        _feather.SetActive(true);
        if (Singleton<ScribbleDrawing>.Instance.IsThereDrawing)
        {
            _scribbledPaper.SetActive(true);
        }
        else
        {
            _blankPaper.SetActive(true);
        }
        Singleton<CameraManager>.Instance.MoveToRoomImmediately(_scribbleRoom);
    }
}
