/*
 * Plays a note string through GhostSongManager, one character every _interval seconds, while
 * camera movement is blocked with the hourglass. It can show a message, which is hidden
 * _extraTimeForMessage seconds after the last note.
 */
using System.Collections;
using UnityEngine;

public class GhostSong : MonoBehaviour
{
    [SerializeField] private string _songNotes;
    [SerializeField] private float _interval = 0.5f;
    [SerializeField] private float _volume = 1;
    [SerializeField] private float _gap = 5;
    [SerializeField] private float _extraTimeForMessage = 1.5f;
    [SerializeField] private GameObject _message;
    
    public void PlaySong(bool isMessageShown)
    {
        StartCoroutine(PlaySongRoutine(isMessageShown));
    }

    private IEnumerator PlaySongRoutine(bool isMessageShown)
    {
        CameraManager.Instance.DisableMovement(true);
        if (_message != null)
            _message.SetActive(isMessageShown);
        var gapCounter = 0;
        for(var i = 0; i < _songNotes.Length; i++)
        {
            // Each note is placed _gap units further right per counted character; with _gap 5 the
            // third note sits 10 units right. Spaces add no offset, and a slash or backslash sends
            // the next note back to the start position.
            GhostSongManager.Instance.PlayNote(_songNotes[i].ToString(), transform.position - Vector3.left * gapCounter * _gap, _volume);
            yield return new WaitForSeconds(_interval);
            if (_songNotes[i] != ' ')
                gapCounter++;
            if (_songNotes[i] == '\\' || _songNotes[i] == '/')
                gapCounter = 0;
        }

        if (isMessageShown)
        {
            yield return new WaitForSeconds(_extraTimeForMessage);
            if (_message != null)
                _message.SetActive(false);
        }
        CameraManager.Instance.EnableMovement();
    }
}
