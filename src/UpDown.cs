/*
 * Steps the local position through y = -1, -2, -1 and 0 every half second, forever. Start runs as
 * a coroutine, so one full cycle takes 2 seconds.
 */
using System.Collections;
using UnityEngine;

public class UpDown : MonoBehaviour
{
    private IEnumerator Start() {
        while(true) {
            yield return new WaitForSeconds(0.5f);
            transform.localPosition = new Vector3(0, -1, 0);
            yield return new WaitForSeconds(0.5f);
            transform.localPosition = new Vector3(0, -2, 0);
            yield return new WaitForSeconds(0.5f);
            transform.localPosition = new Vector3(0, -1, 0);
            yield return new WaitForSeconds(0.5f);
            transform.localPosition = new Vector3(0, 0, 0);
        }
    }

}
