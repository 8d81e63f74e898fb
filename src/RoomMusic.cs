/*
 * Keeps a static registry of room music sources, so PlayThisOnly can fade its own track in and
 * fade every other track out over one second. Each source starts silent, with its inspector volume
 * saved as the fade-in target. _playing stops a track that is already playing from restarting, and
 * a muted one from being faded again.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Each room has a specific RoomMusic audio, and some rooms has a second specific RoomMusic audio.
/// This make sure only 1 audio of all RoomMusics is playing at a time.
/// </summary>
public class RoomMusic : MonoBehaviour
{
    private const float CrossFadeDuration = 1;
    private static List<RoomMusic> _all = new List<RoomMusic>();
    private AudioSource _audioSource;
    private float _desiredVolume;
    private bool _playing;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        _audioSource.spatialBlend = 0;
        _desiredVolume = _audioSource.volume;
        _audioSource.volume = 0;
        _audioSource.Stop();
        _playing = false;

        if (!_all.Contains(this))
        {
            _all.Add(this);
        }
    }

    private void OnDestroy()
    {
        if (_all.Contains(this))
        {
            _all.Remove(this);
        }
    }

    public void PlayThisOnly()
    {
        foreach (var m in _all)
        {
            if (m == this)
            {
                m.UnMute();
            }
            else
            {
                m.Mute();
            }
        }
    }
    
    private void Mute()
    {
        if (_playing)
        {
            // Killing the running fade first keeps an older fade from later resetting the volume
            // or stopping the source after a quick switch back.
            _audioSource.DOKill();
            _audioSource.DOFade(0, CrossFadeDuration).OnComplete(() => { _audioSource.Stop(); });
            _playing = false;
        }
    }

    private void UnMute()
    {
        if (!_playing)
        {
            _audioSource.DOKill();
            _audioSource.Play();
            // The track restarts from its beginning each time it is unmuted.
            _audioSource.time = 0;
            _audioSource.DOFade(_desiredVolume, CrossFadeDuration);
            _playing = true;
        }
    }

    public static void MuteAll()
    {
        foreach (var m in _all)
        {
            m.Mute();
        }
    }
}
