/*
 * Drives the pointer. Each left click spawns a wave effect under the cursor, and each frame a
 * cursor texture is picked from what lies under the mouse. Wait mode overrides everything else.
 * Outside the viewport or over empty space the normal cursor shows. Over an OnClick with a
 * non-instant target room, an arrow points from the camera toward that room. Over any other
 * collider the hot-spot cursor shows.
 */
using UnityEngine;

public class MouseManager : Singleton<MouseManager>
{
    /// <summary>
    /// Unity measures hot spots in pixels from the texture's top-left corner, so each arrow's
    /// active point sits mid-edge on the side it points to, and the wait cursor's point sits in the
    /// middle.
    /// </summary>
    private readonly Vector2 UP_HOT_SPOT = new Vector2(16, 00);
    private readonly Vector2 DOWN_HOT_SPOT = new Vector2(16, 32);
    private readonly Vector2 RIGHT_HOT_SPOT = new Vector2(32, 16);
    private readonly Vector2 LEFT_HOT_SPOT = new Vector2(00, 16);
    private readonly Vector2 WAIT_HOT_SPOT = new Vector2(16, 16);

    [SerializeField]
    private GameObject _clickWavePrefab;
    [SerializeField]
    private Camera _camera;

    [Space]
    [SerializeField]
    private Texture2D _normalCursor;
    [SerializeField]
    private Texture2D _hotSpotCursor;
    [SerializeField]
    private Texture2D _upCursor;
    [SerializeField]
    private Texture2D _downCursor;
    [SerializeField]
    private Texture2D _rightCursor;
    [SerializeField]
    private Texture2D _leftCursor;
    [SerializeField]
    private Texture2D _waitCursor;

    private bool _isInWaitMode;

    
    void Start () 
    {
        Cursor.visible = true;
		PRISATORGameJUCall.GetInstance().logi("MouseManager Start");
    }
    
    void Update () 
    {
        if (Input.GetMouseButtonDown(0)) 
        {
            Vector3 mousePos = Input.mousePosition;
            // Setting the depth to 10 units in front of the camera makes the converted point land
            // in the scene rather than at the camera itself.
            mousePos.z = 10f;
            mousePos = Camera.main.ScreenToWorldPoint(mousePos);
            GameObject go = Instantiate(_clickWavePrefab, mousePos, Quaternion.identity);
            // Parenting to the camera makes the wave move with it.
            go.transform.parent = _camera.transform;
        }

        UpdateCursor();
    }

    private void UpdateCursor()
    {
        if (_isInWaitMode)
        {
            Cursor.SetCursor(_waitCursor, WAIT_HOT_SPOT, CursorMode.Auto);
            return;
        }

        var viewportPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
        // Viewport coordinates run from 0 to 1 inside the game view, so any value outside that
        // range means the pointer is off the game area.
        if (viewportPos.x < 0 || viewportPos.x > 1 || viewportPos.y < 0 || viewportPos.y > 1)
        {
            Cursor.SetCursor(_normalCursor, Vector2.zero, CursorMode.Auto);
            return;
        }
        // A 2D ray is cast through the pointer. On a miss the returned hit has no collider, and
        // the next check turns that into the normal cursor.
        var raycastHit = Physics2D.GetRayIntersection (Camera.main.ScreenPointToRay(Input.mousePosition), float.PositiveInfinity);
        
        if (!raycastHit.collider)
        {
            Cursor.SetCursor(_normalCursor, Vector2.zero, CursorMode.Auto);
            return;
        }
        var onClick = raycastHit.collider.GetComponent<OnClick>();
        if (onClick != null)
        {
            var dir = GetCursorDirectionOfClickable(onClick);
            Cursor.SetCursor(CursorDirection2Texture(dir), CursorDirection2HotSpot(dir), CursorMode.Auto);
            return;
        }
        Cursor.SetCursor(_hotSpotCursor, Vector2.zero, CursorMode.Auto);

        
    }

    public void SetCursorVisibility(bool isVisible)
    {
        Cursor.visible = isVisible;
    }

    public void SetWaitMode(bool isInWaitMode)
    {
        _isInWaitMode = isInWaitMode;
    }

    private CursorDirection GetCursorDirectionOfClickable(OnClick onClick)
    {
        if (onClick.TargetRoom == null) return CursorDirection.NONE;
        if (onClick.IsInstantTargetRoom) return CursorDirection.NONE;

        var xDist = Mathf.Abs(Singleton<CameraManager>.Instance.transform.position.x - onClick.TargetRoom.transform.position.x);
        var yDist = Mathf.Abs(Singleton<CameraManager>.Instance.transform.position.y - onClick.TargetRoom.transform.position.y);
        // The dominant axis picks the arrow, and ties go horizontal. A camera at (0,0) and a room
        // at (20,5) give 20 against 5, and the larger room x yields RIGHT.
        if (xDist >= yDist)
        {
            if (Singleton<CameraManager>.Instance.transform.position.x < onClick.TargetRoom.transform.position.x) return CursorDirection.RIGHT;
            return CursorDirection.LEFT;
        }
        if (Singleton<CameraManager>.Instance.transform.position.y < onClick.TargetRoom.transform.position.y) return CursorDirection.UP;
        return CursorDirection.DOWN;
    }
    private Texture2D CursorDirection2Texture(CursorDirection dir)
    {
        switch (dir)
        {
            case CursorDirection.UP:
                return _upCursor;

            case CursorDirection.DOWN:
                return _downCursor;

            case CursorDirection.RIGHT:
                return _rightCursor;
                
            case CursorDirection.LEFT:
                return _leftCursor;
        }

        // NONE, which is used for missing or instant target rooms, falls back to the plain
        // hot-spot cursor with a zero hot spot.
        return _hotSpotCursor;
    }

    private Vector2 CursorDirection2HotSpot(CursorDirection dir)
    {
        switch (dir)
        {
            case CursorDirection.UP:
                return UP_HOT_SPOT;

            case CursorDirection.DOWN:
                return DOWN_HOT_SPOT;

            case CursorDirection.RIGHT:
                return RIGHT_HOT_SPOT;
                
            case CursorDirection.LEFT:
                return LEFT_HOT_SPOT;
        }

        return Vector2.zero;
    }
}
