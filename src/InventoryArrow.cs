/*
 * An inventory arrow button. A click plays a sound, shows the pressed sprite for 0.1 seconds,
 * scrolls the inventory by Direction rows and starts the selection cooldown.
 */
using System.Collections;
using UnityEngine;

public class InventoryArrow : MonoBehaviour
{
    [SerializeField]
    Sprite _pressedSprite;
    [SerializeField]
    SpriteRenderer _spriteRenderer;
    [SerializeField]
    AudioClip _clickSound;

    Sprite _originalSprite;

    public int Direction; 

    void Awake()
    {
        _originalSprite = _spriteRenderer.sprite;
    }

    void OnEnable()
    {
        // Restores the normal sprite, because disabling the object mid-press stops the coroutine
        // before it can switch back.
        _spriteRenderer.sprite = _originalSprite;
    }

    void OnMouseDown()
    {
        SoundManager.Play(_clickSound, 1);
        StartCoroutine(PrerssRoutine());
        Singleton<ItemsScrolling>.Instance.Scroll(Direction);
        // The cooldown stops this same click from clearing the selection in Items.LateUpdate.
        Singleton<Items>.Instance.DoCooldown();
    }

    IEnumerator PrerssRoutine()
    {
        _spriteRenderer.sprite = _pressedSprite;
        yield return new WaitForSeconds(0.1f);
        _spriteRenderer.sprite = _originalSprite;
    }
}
