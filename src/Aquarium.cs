/*
 * Keeps a persistent count of each fish kind in PlayerPrefs, keyed by the prefab name. While
 * active it shows one instance per stored fish. Update routes left-button presses and releases to
 * a pick-up and drop handler, and both do nothing unless Activate has run more recently than
 * Deactivate. Dropping a held fish on a Trash collider lowers its stored count and destroys it.
 * AddFish raises a count and turns on milestone objects for 5, 10 and 15 distinct kinds.
 */
using UnityEngine;

public class Aquarium : Singleton<Aquarium>
{
    public GameObject[] FishPrefabs;
    public int MaxNumberOfFish = 20;

    [SerializeField]
    private AudioClip _pickupFishSound;

    [SerializeField]
    private AudioClip _throwFishSound;

    [SerializeField]
    private GameObject _achievment5Fish;

    [SerializeField]
    private GameObject _achievment10Fish;

    [SerializeField]
    private GameObject _achievment15Fish;

    private Fish _fishInHand;
    private bool _isAquariumActive;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            MouseDown();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            MouseUp();
        }
    }

    public void Activate()
    {
        // Existing children are cleared first so that calling Activate again does not stack a
        // second set of fish on top of the first.
        foreach (Transform child in transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        foreach (GameObject fishPrefab in FishPrefabs)
        {
            // A kind that has never been stored reads as 0 here, so it spawns nothing.
            int numberOfFish = PlayerPrefs.GetInt(fishPrefab.name);

            for (int i = 0; i < numberOfFish; ++i)
            {
                Instantiate(fishPrefab, transform);
            }
        }

        _isAquariumActive = true;
    }

    public void Deactivate()
    {
        foreach (Transform child in transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        _isAquariumActive = false;
    }

    private void CreateOneFishOfEachKind()
    {
        foreach (GameObject fishPrefab in FishPrefabs)
        {
            AddFish(fishPrefab);
        }
    }

    public int GetNumberOfFish()
    {
        int fishes = 0;

        foreach (GameObject fishPrefab in FishPrefabs)
        {
            fishes += PlayerPrefs.GetInt(fishPrefab.name);
        }

        return fishes;
    }

    public int GetNumberOfUniqueFish()
    {
        int fishes = 0;

        foreach (GameObject fishPrefab in FishPrefabs)
        {
            // Counts kinds, not fish: three goldfish and one eel make 2.
            if (PlayerPrefs.GetInt(fishPrefab.name) > 0)
            {
                ++fishes;
            }
        }

        return fishes;
    }

    public GameObject GetRandomFishPrefab()
    {
        int index = Random.Range(0, FishPrefabs.Length);
        return FishPrefabs[index];
    }

    public void AddFish(GameObject fishPrefab)
    {
        PlayerPrefs.SetInt(fishPrefab.name, PlayerPrefs.GetInt(fishPrefab.name) + 1);

        int unique = GetNumberOfUniqueFish();
        
        // The unique count rises by at most one per call, so each exact threshold is reached when
        // a new kind brings the total to it. Adding more of a kind the player already owns leaves
        // the count unchanged and triggers nothing.
        if (unique == 5)
        {
            _achievment5Fish.SetActive(true);
        }

        if (unique == 10)
        {
            _achievment10Fish.SetActive(true);
        }

        if (unique == 15)
        {
            _achievment15Fish.SetActive(true);
        }
    }

    private void ClearAllFiash()
    {
        foreach (GameObject fishPrefab in FishPrefabs)
        {
            PlayerPrefs.SetInt(fishPrefab.name, 0);
        }
    }

    private void MouseDown()
    {
        if (_isAquariumActive == false) return;

        // A zero-length ray tests only the point under the cursor, which finds the collider the
        // player touched.
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

        if (hit.collider != null)
        {
            Fish fish = hit.collider.GetComponent<Fish>();
            if (fish != null)
            {
                _fishInHand = fish;
                fish.Hold();

                SoundManager.Play(_pickupFishSound);
            }
        }
    }

    private void MouseUp()
    {
        if (_isAquariumActive == false) return;

        if (_fishInHand == null) return;

        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

        if (hit.collider != null)
        {
            Trash trash = hit.collider.GetComponent<Trash>();
            if (trash != null)
            {
                // Unity names instances "Name(Clone)", so a held "Goldfish(Clone)" yields
                // "Goldfish", which is the PlayerPrefs key that Activate and AddFish use.
                string fishName = (_fishInHand.name.Split('('))[0];

                PlayerPrefs.SetInt(fishName, PlayerPrefs.GetInt(fishName) - 1);

                GameObject.Destroy(_fishInHand.gameObject);

                SoundManager.Play(_throwFishSound);
            }
        }

        // A fish released anywhere other than the trash is handed back through Release rather than
        // being removed.
        if (_fishInHand != null)
        {
            _fishInHand.Release();
        }

        _fishInHand = null;
    }
}
