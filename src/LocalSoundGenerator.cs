/*
 * Plays this object's AudioSource on request. The source is cached in Awake, and an error is
 * logged when none exists.
 */
using UnityEngine;

public class LocalSoundGenerator : MonoBehaviour
{
    private AudioSource _audioSource;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        if (_audioSource == null)
        {
            Debug.LogError("Audio source is needed in this script!");
        }
    }

    public void PlaySound()
    {
        _audioSource.Play();
    }
}
