/*
 * While the pointer is over this object, the scope moves toward the pointer's world position each
 * frame by the fraction moveSpeed of the remaining distance.
 */
using UnityEngine;

public class TelescopeView : MonoBehaviour
{
    [SerializeField] private GameObject _scopeObject;
    [SerializeField] private float moveSpeed = 0.1f;

    private Vector3 _mousePosition;
    private void OnMouseOver()
    {
        _mousePosition = Input.mousePosition;
        _mousePosition = Camera.main.ScreenToWorldPoint(_mousePosition);
        _scopeObject.transform.position = Vector2.Lerp(_scopeObject.transform.position, _mousePosition, moveSpeed);
    }

}
