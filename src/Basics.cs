/*
 * Runs two endless yoyo tweens at startup, one through the DOMove shortcut and one through the
 * generic DOTween.To getter and setter form.
 */
using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    void Start()
    {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        // A couple of simple tweens
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);
    }
}
