/*
 * Buys the next hint when pressed. It shows the pressed sprite for a quarter second, then reveals
 * the hint and shows the raised sprite again. Every frame, Update shows the sprite matching the
 * next hint's price, and holds the button down when no hint can be bought.
 */
using DG.Tweening;
using UnityEngine;

public class BuyHintBtn : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private bool onAnim;

    [SerializeField]
    private Sprite[] upSprites; // upSprite[0] = one hint cost sprite, upSprite[1] = two hints cost sprite,...

    [SerializeField]
    private Sprite[] downSprites;

    [SerializeField]
    private AudioClip hintBuySound;

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnMouseDown()
    {
        if (HintsSystem.Instance.AvailableCoins > 0)
        {
            SoundManager.Play(hintBuySound);

            DOTween.Sequence()
                .AppendCallback(() =>
                {
                    spriteRenderer.sprite = CurrentDownSprite;
                    // onAnim stops Update from replacing the pressed sprite with the raised one
                    // during the quarter second.
                    onAnim = true;
                })
                .AppendInterval(0.25f)
                .AppendCallback(() =>
                {
                    // The hint is revealed only after the delay, so the next price shown by
                    // CurrentUpSprite already reflects this purchase.
                    HintsSystem.Instance.RevealHint();

                    spriteRenderer.sprite = CurrentUpSprite;
                    onAnim = false;
                });
        }
    }

    private void Update()
    {
        if (!HintsSystem.Instance.CanBuyNextHint)
        {
            spriteRenderer.sprite = CurrentDownSprite; // not enough coins, the button always remain down
        }
        else
        {
            if (!onAnim)
            {
                spriteRenderer.sprite = CurrentUpSprite; // always show the price of the next hint
            }
        }
    }

    private Sprite CurrentUpSprite
    {
        get
        {
            // The sprites are indexed by cost minus one: cost 1 uses index 0 and cost 3 uses index
            // 2. NextHintCost must stay between 1 and the array length.
            return upSprites[HintsSystem.Instance.NextHintCost - 1];
        }
    }

    private Sprite CurrentDownSprite
    {
        get
        {
            return downSprites[HintsSystem.Instance.NextHintCost - 1];
        }
    }
}
