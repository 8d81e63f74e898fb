/*
 * Swaps the standing bird for the flying one, but only while the standing bird is still active.
 */
using UnityEngine;

public class BirdInGardenManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _birdStanding;
    [SerializeField]
    private GameObject _birdFlying;

    public void Execute()
    {
        if (_birdStanding.activeInHierarchy)
        {
            _birdStanding.SetActive(false);
            _birdFlying.SetActive(true);
        }
    }
}
