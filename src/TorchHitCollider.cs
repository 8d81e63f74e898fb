/*
 * Forwards every 2D trigger entry on this object to the Torch's collision handler.
 */
using UnityEngine;

public class TorchHitCollider : MonoBehaviour
{
    [SerializeField] private Torch _torch;

    void Start()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        _torch.TorchCollision(collision);
    }

}
