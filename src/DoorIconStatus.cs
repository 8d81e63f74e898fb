/*
 * Every frame, shows the close icon only while the closed-state object is active and the unvisited
 * indicator is not, and hides it otherwise.
 */
using UnityEngine;

public class DoorIconStatus : MonoBehaviour
{
    [SerializeField]
    private GameObject _closeIcon;
    [SerializeField]
    private GameObject _objActiveWhenClosed;
    [SerializeField]
    private GameObject _unvisitedDoorIndicator;


    private void Update()
    {
        if (_objActiveWhenClosed.activeInHierarchy && !_unvisitedDoorIndicator.activeInHierarchy)
            _closeIcon.SetActive(true);
        else
            _closeIcon.SetActive(false);
    }
}
