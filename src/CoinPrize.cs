/*
 * Plays a coin reward. ShowAt spawns the CoinPrize resource at a transform and parents it to the
 * camera manager. The spawned coin then rises 5 units, runs one animation loop, flies to the hint
 * button, punches it, reports the coin to the hints system and destroys itself, emitting sparkles
 * the whole time.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinPrize : MonoBehaviour
{
    [SerializeField]
    private float _appearanceTime = 0.4f;
    [SerializeField]
    private float _flightTime = 0.4f;

    [SerializeField]
    private FramesAnimator framesAnimator;
    [SerializeField]
    private GameObject SparklePrefab;


    public static void ShowAt(Transform t)
    {
        var spawned = Instantiate(Resources.Load<GameObject>("CoinPrize"), t.transform.position, Quaternion.identity);
        // Parenting to the camera manager makes the coin move with that object.
        spawned.transform.parent = Singleton<CameraManager>.Instance.transform;
    }
    private IEnumerator Start()
    {
        // Runs alongside the flight sequence and stops when the coin is destroyed.
        StartCoroutine(EmitSparklesRoutine());
        yield return transform.DOLocalMoveY(transform.localPosition.y + 5, _appearanceTime).WaitForCompletion();

        framesAnimator.enabled = true;
        yield return framesAnimator.WaitForLoopEnd();

        // The hint button's local position is used directly as this coin's local target.
        Vector2 hintButtonLocPos = Singleton<HintButton>.Instance.transform.localPosition;
        yield return transform.DOLocalMove(hintButtonLocPos, _flightTime).WaitForCompletion();
        Singleton<HintButton>.Instance.Punch();
        Singleton<HintsSystem>.Instance.CoinCollected();
        
        Destroy(gameObject);
    }

    private IEnumerator EmitSparklesRoutine()
    {
        while (true)
        {
            float sparkleOffsetMaxDeviation = 10f;
            // Each sparkle lands within ±10 units on x and y of the coin; with the 0.05-second
            // wait this gives about 20 sparkles per second.
            Vector3 randOffset = new Vector2(Random.Range(-sparkleOffsetMaxDeviation, sparkleOffsetMaxDeviation), Random.Range(-sparkleOffsetMaxDeviation, sparkleOffsetMaxDeviation));

            var spawned = Instantiate(SparklePrefab, transform.position + randOffset, Quaternion.identity);
            // Sparkles are parented to the camera manager rather than the coin, so destroying the
            // coin leaves them in place.
            spawned.transform.parent = Singleton<CameraManager>.Instance.transform;
            yield return new WaitForSeconds(0.05f);
        }
    }
}
