/*
 * Applies the state of a room when the camera enters or leaves it. Activate gives the back control
 * to BackButton for popups and to ReturnToMenu otherwise, chooses the music, toggles the listed
 * objects and updates the map marker and the unvisited indicator. It then sends an analytics event
 * and fires OnActivated. Disactivate sets the two button flags the other way round, shows items
 * again if they were hidden, and fires OnDisactivated.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// monitor the visibilty of Room in scene
/// </summary>
public class Room : MonoBehaviour
{
    public bool IsPopup;
    public bool HideItems;
    [SerializeField] private GameObject[] toDisable;
    [SerializeField] private GameObject[] toEnable;
    public UnityEvent OnActivated;
    public UnityEvent OnDisactivated;

    [SerializeField] private GameObject _conditionObjForMusic;
    [SerializeField] private RoomMusic music;
    [SerializeField] private RoomMusic musicForConditionNotMet;

    [SerializeField] private GameObject playerLocationOnMap;
    [SerializeField] private GameObject roomUnvisitedIndicator;
    [SerializeField] private GameObject redDoorIconToActivate;

    public void Activate()
    {
        Singleton<ReturnToMenu>.Instance.SetEnabled(!IsPopup);
        Singleton<BackButton>.Instance.SetEnabled(IsPopup);

        // With a condition object set, the track depends on whether that object is active in the
        // hierarchy at activation time; without one, only the main track is used. A track left
        // empty skips PlayThisOnly, so whatever music is already playing goes on.
        if (_conditionObjForMusic != null)
        {
            if (_conditionObjForMusic.activeInHierarchy)
            {
                if (music)
                {
                    music.PlayThisOnly();
                }
            }
            else
            {
                if (musicForConditionNotMet)
                {
                    musicForConditionNotMet.PlayThisOnly();
                }
            }
        }
        else
        {
            if (music)
            {
                music.PlayThisOnly();
            }
        }

        if (IsPopup)
        {
            // Only popups register themselves with BackButton as the room to return from.
            Singleton<BackButton>.Instance.RegisterReturnRoom(this);
        }

        if (HideItems)
        {
            Singleton<Items>.Instance.Hide();
        }

        // Null entries in either list are skipped.
        foreach (var obj in toDisable)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }

        foreach (var obj in toEnable)
        {
            if (obj != null)
            {
                obj.SetActive(true);
            }
        }

        UpdatePlayerLocationInMap();

        RemoveUnvisitedRoomIndicator();

        // send event for analytics
        Analytics.SendEvent("Game:Room:" + Analytics.GetAnalyticsName(gameObject));

        // call reaction methods
        OnActivated.Invoke();
    }

    public void Disactivate()
    {
        Singleton<ReturnToMenu>.Instance.SetEnabled(IsPopup);
        Singleton<BackButton>.Instance.SetEnabled(!IsPopup);

        if (HideItems)
        {
            Singleton<Items>.Instance.Show();
        }

        // call reaction methods
        OnDisactivated.Invoke();
    }

    private void UpdatePlayerLocationInMap()
    {
        if (IsPopup) return;
        if (playerLocationOnMap == null) return;
        // Hides every marker under the same parent, this one included, then shows this room's
        // marker, so only it stays visible.
        foreach (Transform t in playerLocationOnMap.transform.parent)
        {
            t.gameObject.SetActive(false);
        }

        playerLocationOnMap.SetActive(true);
    }

    private void RemoveUnvisitedRoomIndicator()
    {
        if (roomUnvisitedIndicator == null) return;
        // The first visit swaps the indicator for the red door icon; later visits find the
        // indicator inactive and change nothing.
        if (roomUnvisitedIndicator.activeInHierarchy)
        {
            roomUnvisitedIndicator.SetActive(false);

            if (redDoorIconToActivate != null)
            {
                redDoorIconToActivate.SetActive(true);
            }
        }
    }
}
