/*
 * Emits bursts of falling dust sprites around this object while it is enabled. Each burst is a
 * random number of prefab copies that drift down, fade out and are then destroyed. Enabling the
 * object starts the emit loop, and the gap between bursts is random between the minimum and
 * maximum emit times.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class KnowledgeFairy : MonoBehaviour
{
    [SerializeField]
    private float _dustFallLength = 20.0f;

    [SerializeField]
    private float _dustFallDurationMin = 1.0f;

    [SerializeField]
    private float _dustFallDurationMax = 3.0f;

    [SerializeField]
    private int _dustNumberMin = 3;

    [SerializeField]
    private int _dustNumberMax = 10;

    [SerializeField]
    private float _dustPositionMaxDeviation = 5.0f;

    [SerializeField]
    private GameObject _dustPrefab;

    [SerializeField]
    private float _minTimeToEmitDust = 0.25f;

    [SerializeField]
    private float _maxTimeToEmitDust = 0.5f;

    void OnEnable()
    {
        StartCoroutine(EmitRoutine());
    }

    IEnumerator EmitRoutine()
    {
        while (true)
        {
            EmitDustFromHitPoint();
            yield return new WaitForSeconds(Random.Range(_minTimeToEmitDust, _maxTimeToEmitDust));
        }
    }

    private void EmitDustFromHitPoint()
    {
        // Integer Random.Range excludes the maximum, so with 3 and 10 a burst holds 3 to 9 dust
        // sprites.
        int dustNumber = Random.Range(_dustNumberMin, _dustNumberMax);
        for (int i = 0; i < dustNumber; i++)
        {
            float xPos = Random.Range(-_dustPositionMaxDeviation, _dustPositionMaxDeviation);
            float yPos = Random.Range(-_dustPositionMaxDeviation, _dustPositionMaxDeviation);
            float duration = Random.Range(_dustFallDurationMin, _dustFallDurationMax);
            
            Vector3 spawnPosition = new Vector3(xPos, yPos, 0.0f);
            GameObject dust = GameObject.Instantiate(_dustPrefab, transform.position + spawnPosition, Quaternion.identity);
            SpriteRenderer spriteRenderer = dust.GetComponent<SpriteRenderer>();
            // Each dust sprite moves 20 units down from its spawn point while fading to clear, and
            // is destroyed when its duration ends.
            dust.transform.DOLocalMoveY(-_dustFallLength, duration).SetRelative();
            spriteRenderer.DOColor(Color.clear, duration);
            Destroy(dust.gameObject, duration);
        }
    }
}
