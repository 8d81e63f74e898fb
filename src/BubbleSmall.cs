/*
 * Pops a bubble when clicked: it plays the sound, spawns the pop effect at its position and
 * destroys itself.
 */
using UnityEngine;

public class BubbleSmall : MonoBehaviour
{
    [SerializeField]
    private GameObject _popEffectPrefab;

    [SerializeField]
    private float _volume = 1f;

    [SerializeField]
    private AudioClip _popSound;

    private void OnMouseDown()
    {
        SoundManager.Play(_popSound, _volume);

        Instantiate(_popEffectPrefab, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
