/*
 * While the left mouse button is held, drags a knot by the mouse's world-space movement each
 * frame. The horizontal rope follows only in y and the vertical rope only in x.
 */
using UnityEngine;
using UnityEngine.UI;

public class KnotRope : MonoBehaviour
{
    [SerializeField]
    private Transform horizontal;
    [SerializeField]
    private Transform vertical;

    private Vector3 prevMousePos;

    private bool dragging;

    public void StartDrag()
    {
        prevMousePos = Input.mousePosition;
        dragging = true;
    }

    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            dragging = false;
        }

        if (dragging)
        {
            var mousePos = Input.mousePosition;
            var dif = Camera.main.ScreenToWorldPoint(mousePos) -  Camera.main.ScreenToWorldPoint(prevMousePos);
            // Caps the step so local position plus the step stays within -30..30; at local x 25,
            // dif.x can be at most 5.
            dif.x = Mathf.Clamp(dif.x, -30 - transform.localPosition.x, 30 - transform.localPosition.x);
            dif.y = Mathf.Clamp(dif.y, -30 - transform.localPosition.y, 30 - transform.localPosition.y);
            transform.position += dif;
            horizontal.position += Vector3.up * dif.y;
            vertical.position += Vector3.right * dif.x;
            prevMousePos = mousePos;
        }
    }
}
