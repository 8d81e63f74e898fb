using UnityEngine;
using DG.Tweening;

public class SunStone : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Bobs up 5 units over 2 s and back down, repeating forever (loop count -1).
        transform.DOLocalMoveY(transform.localPosition.y + 5, 2).SetEase(Ease.OutQuad).SetLoops(-1, LoopType.Yoyo);
    }
}
