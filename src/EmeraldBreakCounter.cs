/*
 * Counts touches on the emerald. Touches before _hitsToBreak play the touch sound and show the
 * touched object; reaching it plays the break sound and reveals the broken emerald and the hidden
 * door.
 */
using UnityEngine;

public class EmeraldBreakCounter : MonoBehaviour
{
    [SerializeField]
    private int _hitsToBreak = 101;

    [SerializeField]
    private GameObject _touchedObj;
    [SerializeField]
    private GameObject _brokeObj;
    [SerializeField]
    private GameObject _hiddenDoor;

    [SerializeField]
    private AudioClip _touchSound;
    [SerializeField]
    private AudioClip _breakSound;

    private int _counter;


    public void Touched()
    {
        _counter++;

        // The counter keeps growing, so with the defaults every touch from the 101st on takes the
        // break branch again.
        if (_counter >= _hitsToBreak)
        {
            SoundManager.Play(_breakSound, 1f);

            _hiddenDoor.SetActive(true);
            _brokeObj.SetActive(true);
        }
        else
        {
            SoundManager.Play(_touchSound, 1f);

            _touchedObj.SetActive(true);
        }
    }
}
