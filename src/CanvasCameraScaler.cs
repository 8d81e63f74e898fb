/*
 * Every frame, in edit mode as well as play mode, this forces the canvas to render through the
 * main camera. It also sizes the canvas so its reference height equals the camera's orthographic
 * view height.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(CanvasScaler))]
public class CanvasCameraScaler : MonoBehaviour
{
    Canvas canvas;
    CanvasScaler canvasScaler;

    void Start()
    {
        canvas = GetComponent<Canvas>();
        canvasScaler = GetComponent<CanvasScaler>();
    }

    void Update()
    {
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        // A camera is filled in only when none is assigned, so one set in the inspector is kept.
        if (!canvas.worldCamera)
        {
            canvas.worldCamera = Camera.main;
        }

        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        // For example, orthographicSize 5 gives a reference height of 10. The width of 1 does not
        // matter because matchWidthOrHeight 1 matches on height only.
        if (canvasScaler.referenceResolution.y != Camera.main.orthographicSize * 2)
        {
            canvasScaler.referenceResolution = new Vector2(1, Camera.main.orthographicSize * 2);
        }

        canvasScaler.referencePixelsPerUnit = 1;
        canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        canvasScaler.matchWidthOrHeight = 1;
    }
}
