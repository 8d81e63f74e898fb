/*
 * Flies the dragon to local x = -100 over 15 seconds, then deactivates it.
 */
using DG.Tweening;
using UnityEngine;

public class Dragon : MonoBehaviour
{
    private void Start()
    {
        transform.DOLocalMoveX(-100, 15f, true).OnComplete(() => gameObject.SetActive(false));
    }

    private void Update()
    {

    }
}
