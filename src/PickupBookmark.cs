using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// initiation of the 3rd hint (and final hint in the game)
/// </summary>
public class PickupBookmark : MonoBehaviour
{
    /// <summary>
    /// Must be assigned and start inactive; the routine reveals it at the end.
    /// </summary>
    [SerializeField] private LibraryBook _book;

    private void OnMouseDown()
    {
        // Ignores clicks while movement is disabled or once the sprite is hidden, which blocks a
        // second click from starting the routine twice.
        if (!Singleton<CameraManager>.Instance.IsMovementEnabled || !GetComponent<SpriteRenderer>().enabled)
        {
            return;
        }

        StartCoroutine(ClickedRoutine());
    }

    private IEnumerator ClickedRoutine()
    {
        Singleton<CameraManager>.Instance.DisableMovement();

        Singleton<CameraManager>.Instance.ShowUpperMessage("你唤醒了一个 <color=yellow>知识仙女</color>!", 3f, 2f);
        var fairy = Resources.Load("KnowledgeFairy") as GameObject;
        var fairyInstance = Instantiate(fairy, transform.position, Quaternion.identity);
        fairyInstance.transform.DOLocalMoveY(20, 2f).SetRelative(); // make it fly appears
        // Only the sprite is hidden so the object stays active and this coroutine keeps running.
        gameObject.GetComponent<SpriteRenderer>().enabled = false;

        yield return new WaitForSeconds(2);

        yield return new WaitForSeconds(1f);
        fairyInstance.transform.DOMove(_book.transform.position, 2); // make it fly towards the book

        Singleton<CameraManager>.Instance.EnableMovement();

        yield return new WaitForSeconds(2);
        Singleton<CameraManager>.Instance.ShowUpperMessage("图书馆里 <color=green>有</color> 一本书 <color=green>未上锁</color>",
            4, 2);
        Singleton<CameraManager>.Instance.ShowBookIcon();

        Destroy(fairyInstance.gameObject);
        _book.gameObject.SetActive(true);
        // Deactivating this object stops its coroutines, so this must stay the last step.
        gameObject.SetActive(false);
    }
}
