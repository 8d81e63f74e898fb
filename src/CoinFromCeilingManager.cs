/*
 * Adds up shake amounts and, once the total reaches _shakeToFall, activates both the fallen coin
 * and the falling coin; with 100 needed, four shakes of 30 trigger it at a total of 120.
 */
using UnityEngine;

public class CoinFromCeilingManager : MonoBehaviour
{
    [SerializeField]
    private int _shakeToFall = 100;

    [SerializeField]
    private GameObject _coinAlreadyFell;
    [SerializeField]
    private GameObject _coinFalling;

    private int _shakeCounter;


    public void AddShake(int shake)
    {
        // After the fallen coin is active, further shakes are ignored.
        if (_coinAlreadyFell.activeInHierarchy)
            return;

        _shakeCounter += shake;

        if (_shakeCounter >= _shakeToFall)
        {
            _coinAlreadyFell.SetActive(true);
            _coinFalling.SetActive(true);
        }
    }
}
