/*
 * Turns one set of objects off and another on, once. Here only the mobile flag triggers it, from
 * Awake, and _performed blocks any repeat.
 */
using UnityEngine;

public class IfPlatform : MonoBehaviour
{
    [SerializeField]
    bool _ifSteam;
    [SerializeField]
    bool _ifDesktop;
    [SerializeField]
    bool _ifMobile;

    [SerializeField]
    GameObject[] _toDisable;
    [SerializeField]
    GameObject[] _toEnable;

    bool _performed;

    void Awake()
    {
        if (_ifMobile)
        {
            Perform();
        }
    }

    void Perform()
    {
        if (_performed)
        {
            return;
        }
        _performed = true;

        foreach (var obj in _toDisable)
        {
            obj.SetActive(false);
        }
        foreach (var obj in _toEnable)
        {
            obj.SetActive(true);
        }
    }
}
