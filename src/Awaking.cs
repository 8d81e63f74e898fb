/*
 * Starts the scene on an opaque black sprite and fades it out over half a second.
 */
using DG.Tweening;
using UnityEngine;

public class Awaking : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _black;

    private void Start()
    {
        _black.color = Color.black;
        _black.DOFade(0, 0.5f);
    }
}
