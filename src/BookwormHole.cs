/*
 * Spawns a bookworm as a child ten units above the hole. Clicks on the hole are passed to the
 * memory game only while that worm is inside it.
 */
using UnityEngine;

public class BookwormHole : MonoBehaviour
{
    [SerializeField]
    private GameObject _wormPrefab;
    
    private Bookworm _worm;
    public Bookworm Worm
    {
        get
        {
            return _worm;
        }
    }

    private void Awake()
    {
        if (_worm == null)
        {
            // The null check keeps Awake from creating a second worm if one is already set.
            _worm = Instantiate(_wormPrefab, transform.position + Vector3.up * 10, Quaternion.identity, transform).GetComponent<Bookworm>();
        }
    }

    public void Reset()
    {
        _worm.Reset();
    }

    private void OnMouseDown()
    {
        if (_worm.IsInsideHole())
        {
            Singleton<MemoryGame>.Instance.HoleClicked(_worm);
        }
    }
}
