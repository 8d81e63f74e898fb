/*
 * Pins the object deltaY above the bottom edge of the main orthographic view, keeping the
 * horizontal offset from the camera measured in Awake.
 */
using UnityEngine;

public class FollowCameraBottom : MonoBehaviour
{
    [SerializeField]
    private Transform camera;

    [SerializeField]
    private float deltaY;
    private float deltaX;

    void Awake()
    {
        deltaX = transform.position.x - camera.position.x;
    }

    void LateUpdate()
    {
        transform.position = camera.position + new Vector3(deltaX, -Camera.main.orthographicSize + deltaY, 0);
    }
}
