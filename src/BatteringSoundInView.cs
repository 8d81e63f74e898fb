/*
 * Plays the battering clip once on its own audio source at the configured volume.
 */
using UnityEngine;

public class BatteringSoundInView : MonoBehaviour
{
    [SerializeField]
    private AudioSource _audioSource;

    [SerializeField]
    private AudioClip _batteringSound;

    [SerializeField]
    private float _soundVolume = 0.25f;

    public void MakeSound()
    {
        _audioSource.PlayOneShot(_batteringSound, _soundVolume);
    }
}
