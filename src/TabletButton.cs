/*
 * Clicking flips the active state of the first two children of every listed toggle, playing the
 * click sound once for each toggle.
 */
using UnityEngine;

public class TabletButton : MonoBehaviour
{
    [SerializeField] private Transform[] toggles;
    [SerializeField] private AudioClip _clickSound;

    void OnMouseDown()
    {
        foreach (var toggle in toggles)
        {
            SoundManager.Play(_clickSound);
            toggle.transform.GetChild(0).gameObject.SetActive(!toggle.transform.GetChild(0).gameObject.activeSelf);
            toggle.transform.GetChild(1).gameObject.SetActive(!toggle.transform.GetChild(1).gameObject.activeSelf);
        }
    }
}
