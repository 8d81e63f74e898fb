/*
 * Clicking a rope piece starts dragging the KnotRope on its parent.
 */
using UnityEngine;

public class KnotRopePart : MonoBehaviour
{
    private void OnMouseDown()
    {
        transform.parent.GetComponent<KnotRope>().StartDrag();
    }
}
