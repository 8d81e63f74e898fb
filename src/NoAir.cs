/*
 * Runs an air timer each time the object is enabled, restarting any earlier timer. After airTime
 * seconds, if the underwater heart is inactive, it plays a sound, sends the camera to the return
 * room and disables itself.
 */
using System.Collections;
using UnityEngine;

public class NoAir : Singleton<NoAir>
{
    [SerializeField]
    private GameObject underWaterHeart;
    [SerializeField]
    private float airTime;
    [SerializeField]
    private Room returnTo;

    [SerializeField]
    private AudioClip _outOfWaterSound;

    private void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(CheckAir());
    }

    private IEnumerator CheckAir()
    {
        yield return new WaitForSeconds(airTime);
        if (!underWaterHeart.activeSelf)
        {
            SoundManager.Play(_outOfWaterSound, 1);
            Singleton<CameraManager>.Instance.MoveToRoom(returnTo);
            gameObject.SetActive(false);
        }
    }
}
