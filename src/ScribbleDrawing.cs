/*
 * Records mouse strokes on a paper area into a LineRenderer while its room is active and the ink
 * item is present. IsCircle judges whether the recorded points form a circle. Pressing inside the
 * paper replaces the previous stroke with a new one, and holding adds a point whenever the pointer
 * has moved at least the drawing threshold. Clear and IsThereDrawing let other code reset or query
 * the stroke.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 1. Monitor input from user to scribble the paper, such as where user clicked and the cumulative
///     shape of the scribble
/// 2. Provide method for detecting cumulative shape is a circle or not.
/// </summary>
public class ScribbleDrawing : Singleton<ScribbleDrawing>
{
    [SerializeField] private Room _room;
    [SerializeField] private float _drawingThreshold;
    [SerializeField] private float _circleDetectionThreshold;

    [SerializeField] private GameObject _blankPaper;
    [SerializeField] private GameObject _scribbledPaper;
    [SerializeField] private GameObject _inkItem;
    [SerializeField] private GameObject _noInkMessage;

    [SerializeField] private float _paperMinX;
    [SerializeField] private float _paperMaxX;
    [SerializeField] private float _paperMinY;
    [SerializeField] private float _paperMaxY;

    private LineRenderer _lineRenderer;
    private Vector2 _prevPos;
    private List<Vector3> _positions;

    private void Start()
    {
        _positions = new List<Vector3>();
        _lineRenderer = GetComponent<LineRenderer>();
    }

    private void Update()
    {
        if (Singleton<CameraManager>.Instance.ActiveRoom != _room)
        {
            return;
        }

        // Without ink the message shows and no input is read.
        _noInkMessage.SetActive(!_inkItem.activeSelf);
        if (!_inkItem.activeSelf)
        {
            return;
        }

        if (Input.GetMouseButton(0))
        {
            // The paper bounds are in this object's local space, so the mouse point is converted
            // into it.
            var point = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            point.z = 0f;
            var isWithinPaperArea = point.x >= _paperMinX && point.x <= _paperMaxX &&
                                    point.y >= _paperMinY && point.y <= _paperMaxY;

            if (Input.GetMouseButtonDown(0) && isWithinPaperArea)
            {
                _positions.Clear();
                _positions.Add(point);
                _lineRenderer.positionCount = _positions.Count;
                _lineRenderer.SetPositions(_positions.ToArray());
                _prevPos = point;

                _blankPaper.SetActive(false);
                _scribbledPaper.SetActive(true);
            }

            // Also runs on the press frame, where the distance is zero, so no duplicate point is
            // added unless the threshold is zero. Dragging outside the paper adds nothing, and a
            // press outside it keeps the old stroke, which a later drag into the paper extends.
            if (Vector3.Distance(_prevPos, point) >= _drawingThreshold && isWithinPaperArea)
            {
                _positions.Add(point);
                _lineRenderer.positionCount = _positions.Count;
                _lineRenderer.SetPositions(_positions.ToArray());
                _prevPos = point;
            }
        }
    }

    /// <summary>
    /// implementation based on https://arxiv.org/pdf/1908.06306.pdf
    /// </summary>
    public bool IsCircle()
    {
        var minX = float.PositiveInfinity;
        var minY = float.PositiveInfinity;
        var maxX = float.NegativeInfinity;
        var maxY = float.NegativeInfinity;
        foreach (var point in _positions)
        {
            minX = Mathf.Min(minX, point.x);
            minY = Mathf.Min(minY, point.y);
            maxX = Mathf.Max(maxX, point.x);
            maxY = Mathf.Max(maxY, point.y);
        }

        // The centre is the middle of the bounding box, and the expected radius is the mean of its
        // half width and half height: a box 4 wide and 2 high gives a radius of 1.5.
        var center = new Vector2((minX + maxX) / 2f, (minY + maxY) / 2f);

        var expectedRadius = (maxX - minX) / 2f + (maxY - minY) / 2f;
        expectedRadius /= 2f;

        var sigmaDiff = 0f;
        foreach (var point in _positions)
        {
            // Each point adds its squared relative error; at distance 1.8 with radius 1.5 it adds
            // 0.04.
            sigmaDiff += Mathf.Pow(Vector3.Distance(point, center) / expectedRadius - 1, 2);
        }

        // Compares the root mean square error with the threshold. With no points, the centre and
        // radius become NaN and the result is NaN, which fails the comparison, so false is
        // returned.
        var differenceAvg = Mathf.Sqrt(sigmaDiff / _positions.Count);
        var isCircle = differenceAvg <= _circleDetectionThreshold;
        Debug.Log("Circle: " + isCircle + " - " + differenceAvg);
        return isCircle;
    }

    public bool IsThereDrawing => _positions.Count > 0;

    public void Clear()
    {
        _positions.Clear();
        _lineRenderer.positionCount = _positions.Count;
        _lineRenderer.SetPositions(_positions.ToArray());
    }
}
