/*
 * Tracks a shared pickaxe hit count fetched from a web counter and opens doors as the count passes
 * their thresholds. The count is fetched at start, then every 10 seconds while the camera is in a
 * listed room and no fetch or local pickaxing is running. Pickaxing sends a request and raises the
 * local count step by step.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class PickaxeManager : Singleton<PickaxeManager>
{
    private const float PeriodicRefreshInterval = 10;
    
    [SerializeField]
    private Room[] _roomsToRefresh;
    
    [SerializeField]
    private int[] _doorsCounters;
    
    [SerializeField]
    private TextMesh[] _texts;

    [SerializeField]
    private GameObject[] _doorsClosed;

    [SerializeField]
    private GameObject[] _doorsOpening;
	
	private int _pickaxeCounter;
	private float _lastCountRefreshTime;
	private bool _refreshing;
	private bool _pickaxing;

    void Start()
    {
        StartCoroutine(RefreshCount());
    }

    private void Update()
    {
        // Thresholds are consumed in order from one shared count. Counters [5,10] with a count of
        // 8 open door 0 and show 5/5, then leave 3 to show 3/10. A negative remainder clamps to 0.
        var remaining = _pickaxeCounter;
        for (var i = 0; i < _doorsCounters.Length; i++)
        {
            var needed = _doorsCounters[i];

            // Checking the closed door's state makes the swap happen only once per door.
            if (remaining >= needed && _doorsClosed[i].activeSelf)
            {
                _doorsClosed[i].SetActive(false);
                _doorsOpening[i].SetActive(true);
            }

            var count = Mathf.Clamp(remaining, 0, needed);
            
            _texts[i].text = GetText(count, needed);
            remaining -= needed;
        }

        var isShouldUpdate = Time.time - _lastCountRefreshTime > PeriodicRefreshInterval;
        if ((!_refreshing && !_pickaxing) && isShouldUpdate && IsInRefreshRoom)
        {
            StartCoroutine(RefreshCount());
        }
    }

    private IEnumerator RefreshCount()
    {
        _refreshing = true;
        using UnityWebRequest counterRequest = UnityWebRequest.Get("https://counter-db.example/pickaxe/counter.json");
        yield return counterRequest.SendWebRequest();
        _refreshing = false;
        _lastCountRefreshTime = Time.time;

        // A failed request keeps the previous count. The refresh time is still updated, so the
        // next try waits the full interval.
        if (counterRequest.isHttpError || counterRequest.isNetworkError)
        {
            yield break;
        }

        _pickaxeCounter = Int32.Parse(counterRequest.downloadHandler.text);
    }

    public void DoPickaxeIron()
    {
        StartCoroutine(DoPickaxing("pickaxe", 1));
    }

    public void DoPickaxeSilver()
    {
        StartCoroutine(DoPickaxing("pickaxeSilver", 3));
    }

    public void DoPickaxeGold()
    {
        StartCoroutine(DoPickaxing("pickaxeGold", 7));
    }

    private IEnumerator DoPickaxing(string pickaxeName, int count)
    {
        // The request is sent without waiting for its reply. The count then rises locally by one
        // every half second, so gold adds 7 over 3.5 s.
        UnityWebRequest.Get("https://counter-functions.example/" + pickaxeName).SendWebRequest();
        _pickaxing = true;
        for (int i = 0; i < count; i++)
        {
            yield return new WaitForSeconds(0.5f);
            _pickaxeCounter++;
        }

        // Resetting the refresh time holds off the next fetch for 10 s after the local increments.
        _lastCountRefreshTime = Time.time;
        _pickaxing = false;
    }

    private bool IsInRefreshRoom
    {
        get
        {
            foreach (Room room in _roomsToRefresh)
            {
                if (Singleton<CameraManager>.Instance.ActiveRoom == room)
                {
                    return true;
                }
            }
            return false;
        }
    }
    
    private string GetText (int count, int needed)
    {
        return $"<color=red>{count}</color>/<color=red>{needed}</color>{Environment.NewLine}Community Hits{Environment.NewLine}to Unlock!";
    }

    public void SetCount (int count)
    {
        _pickaxeCounter = count;
    }
}
