/*
 * Gives static access to one AudioSource through the last instance to run Awake. Play does nothing
 * until an instance exists, and PlayOneShot lets sounds overlap.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;
    private AudioSource audioSource;

    private void Awake()
    {
        instance = this;
        audioSource = gameObject.AddComponent<AudioSource>();
    }

    public static void Play(AudioClip sound, float volume = 1f)
    {
        if (instance)
        {
            instance.audioSource.PlayOneShot(sound, volume);
        }
    }
}
