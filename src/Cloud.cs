/*
 * Sends the cloud across the view endlessly: after a pause of 0, 1 or 2 seconds it picks a side at
 * random, jumps to x = ±100 at a height of 25 to 44, and glides to the opposite side over 25 to 34
 * seconds.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cloud : MonoBehaviour
{
    private IEnumerator Start()
    {
        while(true)
        {
            yield return new WaitForSeconds(Random.Range(0, 3));

            if (Random.value < 0.5f)
            {
                transform.localPosition = new Vector3(-100, Random.Range(25, 45), 0f);
                // Waiting for completion allows only one crossing at a time.
                yield return transform.DOLocalMoveX(100f, Random.Range(25, 35), true).WaitForCompletion();
            }
            else
            {
                transform.localPosition = new Vector3(100f, Random.Range(25, 45), 0f);
                yield return transform.DOLocalMoveX(-100f, Random.Range(25, 35), true).WaitForCompletion();
            }
        }
    }
}
