/*
 * A button that jumps the camera to the hints room and hides itself; it is hidden and unclickable
 * while the hourglass shows.
 */
using DG.Tweening;
using UnityEngine;

public class HintButton : Singleton<HintButton>
{
    [SerializeField] Room hintsRoom;

    BoxCollider2D boxCollider;
    SpriteRenderer spriteRenderer;

    void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Punch()
    {
        // Scales to 1.6 and back, taking 0.2 seconds in total.
        transform.DOScale(1.6f, 0.1f).SetLoops(2, LoopType.Yoyo);
    }

    void OnMouseDown()
    {
        // Ignored while another script has blocked movement.
        if (CameraManager.Instance.IsMovementEnabled)
        {
            CameraManager.Instance.MoveToRoomImmediately(hintsRoom);
            gameObject.SetActive(false);
            StateSaver.Save();

            Analytics.SendEvent("Game:OpenHints");
        }
    }
    
    void Update()
    {
        var isShowHourglass = CameraManager.Instance.IsShowHourglass;
        spriteRenderer.enabled = !isShowHourglass;
        boxCollider.enabled = !isShowHourglass;
    }
}
