/*
 * Spawns copies of _soulLvl0 endlessly at random intervals between the min and max times, each
 * placed at this object's position plus a random horizontal and vertical offset, keeping its z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoulsEmitter : MonoBehaviour
{
    [SerializeField] private GameObject _soulLvl0;
    [SerializeField] private float _minTimeToEmit = 1f;
    [SerializeField] private float _maxTimeToEmit = 3f;
    [SerializeField] private float _minWidth;
    [SerializeField] private float _maxWidth;
    [SerializeField] private float _minHeight = -10f;
    [SerializeField] private float _maxHeight = 10f;

    private void Start()
    {
        StartCoroutine(EmitRoutine());
    }

    private IEnumerator EmitRoutine()
    {
        while (true)
        {
            // A new wait is drawn on each pass, so the intervals vary.
            yield return new WaitForSeconds(Random.Range(_minTimeToEmit, _maxTimeToEmit));
            Instantiate(_soulLvl0,
                new Vector3(
                    transform.position.x + Random.Range(_minWidth, _maxWidth),
                    transform.position.y + Random.Range(_minHeight, _maxHeight), transform.position.z), Quaternion.identity);
        }
    }
}
