/*
 * Maps a note letter from a through h, in either case, to a clip and a color. It plays the clip
 * through SoundManager and spawns a tinted note sprite that rises and fades. Any other sign, such
 * as a space, does nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GhostSongManager : Singleton<GhostSongManager>
{
        [SerializeField] AudioClip _aNote;
        [SerializeField] AudioClip _bNote;
        [SerializeField] AudioClip _cNote;
        [SerializeField] AudioClip _dNote;
        [SerializeField] AudioClip _eNote;
        [SerializeField] AudioClip _fNote;
        [SerializeField] AudioClip _gNote;
        [SerializeField] AudioClip _hNote;
        /// <summary>
        /// _height is how far a spawned note rises; _duration is its rise time, fade time and
        /// lifetime.
        /// </summary>
        [SerializeField] private float _height = 15;
        [SerializeField] private float _duration = 3;

        [Space]
        [SerializeField] private GameObject _notePrefab;
        
        [Space]
        [SerializeField] private Color _aColor;
        [SerializeField] private Color _bColor;
        [SerializeField] private Color _cColor;
        [SerializeField] private Color _dColor;
        [SerializeField] private Color _eColor;
        [SerializeField] private Color _fColor;
        [SerializeField] private Color _gColor;
        [SerializeField] private Color _hColor;
    
        public void PlayNote(string noteSign, Vector3 position, float volume = 1)
        {
                AudioClip audioClip = null;
                // White is only a default; a note is drawn only when a clip was found, and a clip
                // is always found together with its color.
                Color noteColor = Color.white;
            
                if (noteSign.ToLower() == "a")
                {
                        audioClip = _aNote;
                        noteColor = _aColor;
                }
                else if (noteSign.ToLower() == "b")
                {
                        audioClip = _bNote;
                        noteColor = _bColor;
                }
                else if (noteSign.ToLower() == "c")
                {
                        audioClip = _cNote;
                        noteColor = _cColor;
                }
                else if (noteSign.ToLower() == "d")
                {
                        audioClip = _dNote;
                        noteColor = _dColor;
                }
                else if (noteSign.ToLower() == "e")
                {
                        audioClip = _eNote;
                        noteColor = _eColor;
                }
                else if (noteSign.ToLower() == "f")
                {
                        audioClip = _fNote;
                        noteColor = _fColor;
                }
                else if (noteSign.ToLower() == "g")
                {
                        audioClip = _gNote;
                        noteColor = _gColor;
                }
                else if (noteSign.ToLower() == "h")
                {
                        audioClip = _hNote;
                        noteColor = _hColor;
                }

                // A known letter whose clip field is unassigned also plays nothing and spawns no
                // sprite.
                if (audioClip != null)
                {
                        SoundManager.Play(audioClip, volume);
                        // The prefab needs a SpriteRenderer on its root for the tint and fade.
                        var note = Instantiate(_notePrefab, position, Quaternion.identity);
                        var sprite = note.GetComponent<SpriteRenderer>();
                        sprite.color = noteColor;
                        // SetRelative makes the rise an offset: a note spawned at local y 2 with
                        // _height 15 ends at local y 17.
                        note.transform.DOLocalMoveY(_height, _duration).SetRelative();
                        sprite.DOColor(Color.clear, _duration);
                        // Destroyed at the same moment the rise and fade end.
                        Destroy(note.gameObject, _duration);
                }
        }
}
