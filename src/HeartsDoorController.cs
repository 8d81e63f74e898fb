/*
 * Swaps which of four door objects is shown, stepping from no hearts to one, two, then three
 * hearts with each ShareToFriend call.
 */
using TMPro;
using UnityEngine;

public class HeartsDoorController : MonoBehaviour
{
    [SerializeField] private GameObject _doorNoHearts;
    [SerializeField] private GameObject _door1Heart;
    [SerializeField] private GameObject _door2Heart;
    [SerializeField] private GameObject _door3Heart;

    public void ShareToFriend()
    {
        // Because activeInHierarchy is checked, nothing changes while the door's parent is
        // inactive; at three hearts further calls do nothing.
        if (_doorNoHearts.activeInHierarchy)
        {
            _doorNoHearts.SetActive(false);
            _door1Heart.SetActive(true);
        }
        else if (_door1Heart.activeInHierarchy)
        {
            _door1Heart.SetActive(false);
            _door2Heart.SetActive(true);
        }
        else if (_door2Heart.activeInHierarchy)
        {
            _door2Heart.SetActive(false);
            _door3Heart.SetActive(true);
        }        
    }
}
