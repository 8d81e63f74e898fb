/*
 * From Start onward, a ram effect repeats forever. It plays the ram sound, punches the door's
 * scale, shakes the room and briefly flashes the door sprite in _punchColor before setting it to
 * white.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class WizardMainGate : MonoBehaviour
{
    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private AudioClip _ramSound;
    [Space]
    [SerializeField] private GameObject _doorToRam;
    [SerializeField] private SpriteRenderer _doorToRamSpriteRenderer;
    [SerializeField] private GameObject _roomToShake;

    [Header("Parameters")]
    [SerializeField] private float _ramInterval = 5f;
    [SerializeField] private float _ramSoundVolume = 1f;
    [SerializeField] private float _ramPunchMagnitude = 1.25f;
    [SerializeField] private float _ramPunchDuration = 0.2f;
    [SerializeField] private float _roomShakeDuration = 1f;
    [SerializeField] private Color _punchColor;
    
    void Start()
    {
        PRISATORGameJUCall.GetInstance().logi("WizardMainGate Start");
        StartCoroutine(RamRoutine());
    }

    private IEnumerator RamRoutine()
    {
        while (true)
        {
            // The first ram comes only after a full interval.
            yield return new WaitForSeconds(_ramInterval);
            _audioSource.PlayOneShot(_ramSound, _ramSoundVolume);
            // The punch uses 10 vibrations and elasticity 1 and oscillates the scale over
            // _ramPunchDuration.
            _doorToRam.transform.DOPunchScale(
                new Vector3(_ramPunchMagnitude, _ramPunchMagnitude, _ramPunchMagnitude), 
                _ramPunchDuration, 
                10 , 
                1);
            _roomToShake.transform.DOShakePosition(_roomShakeDuration);
            _doorToRamSpriteRenderer.color = _punchColor;
            // Each cycle lasts _ramInterval plus 0.2 seconds, which is 5.2 seconds with the
            // default interval.
            yield return new WaitForSeconds(0.1f);
            // This sets white rather than any tint the sprite had before.
            _doorToRamSpriteRenderer.color = Color.white;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
