/*
 * Execute lands a flying key. If any of the three airborne key states is active, all three are
 * hidden and one grounded key is shown, chosen by which lock object is active.
 */
using UnityEngine;

public class WingedKeyAndLockLogic : MonoBehaviour
{
    [SerializeField] private GameObject _wingedKeyOnAir;
    [SerializeField] private GameObject _wingedKeyEscaping;
    [SerializeField] private GameObject _wingedKeyReturning;
    [Space]
    [SerializeField] private GameObject _wingedKeyOnGround;
    [SerializeField] private GameObject _wingedKeyOnGroundStuck;
    [Space]
    [SerializeField] private GameObject _lock;
    [SerializeField] private GameObject _lockWithHoney;

    public void Execute()
    {
        if (_wingedKeyOnAir.activeInHierarchy || _wingedKeyEscaping.activeInHierarchy || _wingedKeyReturning.activeInHierarchy)
        {
           // The plain lock is checked first, so the key lands free if both locks are active. With
           // neither lock active nothing changes and the key stays airborne.
           if (_lock.activeInHierarchy)
            {
                _wingedKeyOnAir.SetActive(false);
                _wingedKeyEscaping.SetActive(false);
                _wingedKeyReturning.SetActive(false);

                _wingedKeyOnGround.SetActive(true);
            }
            else if (_lockWithHoney.activeInHierarchy)
            {
                // The honey lock leaves the key grounded but stuck instead of free.
                _wingedKeyOnAir.SetActive(false);
                _wingedKeyEscaping.SetActive(false);
                _wingedKeyReturning.SetActive(false);

                _wingedKeyOnGroundStuck.SetActive(true);
            }
        }
    }
}
