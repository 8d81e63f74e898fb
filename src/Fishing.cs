/*
 * Drives the fishing rod by switching which rod object is active: idle, shaking while a fish
 * bites, or a catch or miss animation. A looping coroutine waits a random time while idle, picks a
 * fish, and shakes for that fish's time before going back to idle. Pull chooses the animation from
 * the current state and adds the fish to the Aquarium on a catch. FishPrize then shows the caught
 * fish and flies it to the aquarium glow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Fishing : MonoBehaviour
{
    [SerializeField]
    private float _waitingTimePerFish = 3f;
    [SerializeField]
    private GameObject _fishingRodFishing;
    [SerializeField]
    private GameObject _fishingRodShaking;
    [SerializeField]
    private GameObject _fishingRodCatchAnim;
    [SerializeField]
    private GameObject _fishingRodNotCatchAnim;
    [SerializeField]
    private GameObject _prizeSign;
    [SerializeField]
    private GameObject _aquariumGlow;


    private GameObject _currentFishPrefab;

    // Start is called before the first frame update
    void Start()
    {
        // Makes sure the rod starts idle even if the shaking object was left active in the scene.
        if (_fishingRodShaking.activeInHierarchy)
        {
            _fishingRodShaking.SetActive(false);
            _fishingRodFishing.SetActive(true);
        }
        StartCoroutine(FishingCorouine());
    }

    public void Pull()
    {
        if (_fishingRodFishing.activeInHierarchy)
        {
            _fishingRodFishing.SetActive(false);
            _fishingRodNotCatchAnim.SetActive(true);
        }
        if (_fishingRodShaking.activeInHierarchy)
        {
            _fishingRodShaking.SetActive(false);
            _fishingRodCatchAnim.SetActive(true);
            Singleton<Aquarium>.Instance.AddFish(_currentFishPrefab);
        }
    }

    private IEnumerator FishingCorouine()
    {
        while (true)
        {
            // Pauses during catch and miss animations and resumes once something re-enables the
            // idle rod.
            yield return new WaitUntil(()=>_fishingRodFishing.activeInHierarchy);

            var fishnum = Singleton<Aquarium>.Instance.GetNumberOfFish();
            // The wait is a float from 0 up to the per-fish time times one more than the fish
            // count; with 3 s and 2 fish it can be up to 9 s.
            var waitingTime = Random.Range(0, _waitingTimePerFish * (fishnum + 1));

            yield return new WaitForSeconds(waitingTime);

            if (_fishingRodFishing.activeInHierarchy)
            {
                _fishingRodFishing.SetActive(false);
                _fishingRodShaking.SetActive(true);
            }

            // The prefab is kept in _currentFishPrefab, which both Pull and FishPrizeRoutine use.
            _currentFishPrefab = Singleton<Aquarium>.Instance.GetRandomFishPrefab();
            var fish = _currentFishPrefab.GetComponent<Fish>();
            yield return new WaitForSeconds(Random.Range(fish.ShakingTimeMin, fish.ShakingTimeMax));

            if (_fishingRodShaking.activeInHierarchy)
            {
                _fishingRodFishing.SetActive(true);
                _fishingRodShaking.SetActive(false);
            }
        }  
    }

    public void FishPrize(float duration)
    {
        StartCoroutine(FishPrizeRoutine(duration));
    }

    private IEnumerator FishPrizeRoutine(float duration)
    {
        _prizeSign.SetActive(true);
        var fish = Instantiate(_currentFishPrefab, _prizeSign.transform.position, Quaternion.identity);
        fish.GetComponent<SpriteRenderer>().sortingOrder = 21;
        var fishData = fish.GetComponent<Fish>();
        Singleton<CameraManager>.Instance.ShowUpperMessage("You Caught a <color=red>" + fishData.Name + "</color>!", 5f, 2f);
        // Disabling the copy's Fish component before its first frame keeps its Start from running,
        // so it does not wander off the sign.
        fishData.enabled = false;
        yield return new WaitForSeconds(duration);
        // A zero-duration tween flips the copy to face left before the 0.5 s move to the glow, and
        // the wait matches that move before the copy is destroyed.
        fish.transform.DOScaleX(-1.0f, 0f);
        fish.transform.DOMove(_aquariumGlow.transform.position, 0.5f);
        yield return new WaitForSeconds(0.5f);
        Destroy(fish.gameObject);
        _aquariumGlow.SetActive(true);
    }
}
