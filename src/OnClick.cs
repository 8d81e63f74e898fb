/*
 * Handles a click on an interactive object. The click acts only when movement is allowed, the
 * object conditions hold and the selected item matches. It then moves the camera, toggles
 * configured objects, plays a sound, fires a UnityEvent and saves state, and it may reveal a coin
 * once. It reads and writes the camera and item singletons along the way.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnClick : MonoBehaviour
{
    [SerializeField]
    private Room targetRoom;

    public Room TargetRoom
    {
        get { return targetRoom; }
    }

    [SerializeField]
    private bool instant;

    public bool IsInstantTargetRoom
    {
        get { return instant; }
    }

    [SerializeField]
    private GameObject[] toDisable;

    [SerializeField]
    private GameObject[] toEnable;

    [SerializeField]
    private GameObject[] toEnableRandomly;

    [SerializeField]
    private Item[] withItems;

    [SerializeField]
    private bool consumeUsedItem;

    [SerializeField]
    private GameObject activeObjectCondition;

    [SerializeField]
    private GameObject notActiveObjectCondition;

    [SerializeField]
    private AudioClip sound;

    [SerializeField]
    private float volume = 1;

    [SerializeField]
    private bool isRevealingCoin;
    
    [SerializeField]
    private UnityEvent call;

    private void OnMouseDown()
    {
        if (!Singleton<CameraManager>.Instance.IsMovementEnabled) return;

        // The active condition requires its object to be active in the hierarchy, so a disabled
        // parent also blocks the click. The inactive condition blocks while its object is active.
        if (activeObjectCondition != null && !activeObjectCondition.activeInHierarchy) return;

        if (notActiveObjectCondition != null && notActiveObjectCondition.activeInHierarchy) return;

        if (IsSelectedItemMatching)
        {
            if (targetRoom)
            {
                if (instant)
                {
                    Singleton<CameraManager>.Instance.MoveToRoomImmediately(targetRoom);
                }
                else
                {
                    Singleton<CameraManager>.Instance.MoveToRoom(targetRoom);
                }
            }      

            // The click event is sent first, while the selected item is still active.
            SendEvent();
            
            if (consumeUsedItem)
            {
                Singleton<Items>.Instance.Selected.gameObject.SetActive(false);
            }

            foreach (var item in toDisable)
            {
                if (item != null)
                {
                    item.SetActive(false);
                }
                
            }

            // Objects enabled here can read JustObtainedFrom to learn which clicked object
            // produced them. It is cleared right after, so later enables see null.
            Item.JustObtainedFrom = gameObject;
            foreach (var item in toEnable)
            {
                if (item != null)
                {
                    item.SetActive(true);
                }
            }
            Item.JustObtainedFrom = null;

            if (toEnableRandomly.Length > 0)
            {
                // Random.Range with int bounds excludes the upper bound, so exactly one entry is
                // picked. A null pick enables nothing.
                var item = toEnableRandomly[Random.Range(0, toEnableRandomly.Length)];
                if (item != null)
                {
                    item.SetActive(true);
                }
            }

            if (sound != null)
            {
                SoundManager.Play(sound, volume);
            }
            
            if (call != null)
            {
                call.Invoke();
            }

            // State is saved after all the toggles, so the stored state includes them.
            StateSaver.Save();

            // The coin flag is keyed by this object's saved name, so the first click stores 1 and
            // any later click skips the reveal.
            if (isRevealingCoin && UserData.GetInt("Coin-" + StateSaver.GetObjectName(transform), 0) == 0)
            {
                UserData.SetInt("Coin-" + StateSaver.GetObjectName(transform), 1);
                CoinPrize.ShowAt(transform);
                Analytics.SendEvent("Game:CoinRevealed:" + Analytics.GetAnalyticsName(gameObject));
            }
        }
    }

    private void SendEvent()
    {
        var analyticsName = Analytics.GetAnalyticsName(gameObject);
        if (Singleton<Items>.Instance.Selected)
        {
            analyticsName = analyticsName + "-with-" + Singleton<Items>.Instance.Selected.name;
        }

        Analytics.SendEvent("Game:Click:" + analyticsName);
    }

    private bool IsSelectedItemMatching
    {
        get
        {
            // An empty list matches only when nothing is selected. Otherwise the selected item
            // must equal an entry, so a non-empty list never matches an empty hand unless it holds
            // a null entry.
            if (withItems.Length == 0 && Singleton<Items>.Instance.Selected == null) return true;
            foreach (var withItem in withItems)
            {
                if (Singleton<Items>.Instance.Selected == withItem) return true;
            }
            return false;
        }
    }

    public bool IsHintCoin
    {
        get { return isRevealingCoin; }
    }
}
