/*
 * Fades the assigned sprite to transparent over 1.5 seconds at start.
 */
using DG.Tweening;
using UnityEngine;

public class RoomLighter : MonoBehaviour
{
    [SerializeField] private SpriteRenderer toLight;

    private void Start()
    {
        toLight.DOFade(0, 1.5f);
    }
}
