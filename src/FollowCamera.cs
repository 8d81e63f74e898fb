/*
 * Keeps the object at the offset from the camera it had in Awake, reapplied in LateUpdate after
 * the camera has moved.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    [SerializeField]
    private Transform camera;

    private Vector3 delta;
    
    void Awake()
    {
        delta = transform.position - camera.position;
    }

    void LateUpdate()
    {
        transform.position = camera.position + delta;
    }
}
