/*
 * Breaks a barrel in stages, one stage per HitBarrel call, by swapping which of five barrel
 * objects is active. Only one barrel object is expected to be active at a time.
 */
using UnityEngine;

public class BarrelBreakManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _barrel1;

    [SerializeField]
    private GameObject _barrel2;

    [SerializeField]
    private GameObject _barrel3;

    [SerializeField]
    private GameObject _barrel4;

    [SerializeField]
    private GameObject _barrel5;

    [SerializeField]
    private GameObject _hourglass;

    [SerializeField]
    private AudioClip _breaksmallSound;

    [SerializeField]
    private AudioClip _breakBigSound;

    [SerializeField]
    private AudioClip _breakTotalSound;

    /// <summary>
    /// Checks run from the first stage upward, so the first active barrel decides the step. Once
    /// only the fifth is active, further calls match no branch and change nothing.
    /// </summary>
    public void HitBarrel()
    {
        if (_barrel1.activeInHierarchy)
        {
            _barrel1.SetActive(false);
            _barrel2.SetActive(true);
            SoundManager.Play(_breaksmallSound);
        }
        else if (_barrel2.activeInHierarchy)
        {
            _barrel2.SetActive(false);
            _barrel3.SetActive(true);
            SoundManager.Play(_breaksmallSound);
        }
        else if (_barrel3.activeInHierarchy)
        {
            _barrel3.SetActive(false);
            _barrel4.SetActive(true);
            SoundManager.Play(_breakBigSound);
        }
        else if (_barrel4.activeInHierarchy)
        {
            // The final break also hides the hourglass and plays the distinct total-break sound.
            // The earlier stages play the small sound twice and the big sound once.
            _barrel4.SetActive(false);
            _hourglass.SetActive(false);
            _barrel5.SetActive(true);
            SoundManager.Play(_breakTotalSound);
        }
    }
}
