/*
 * Each frame, when the screen aspect changes, shrinks the main camera's viewport to a centred
 * 240x135 (16:9) area, adding side bars or top and bottom bars.
 */
using UnityEngine;
using System.Collections;

public class CameraLetterboxing : MonoBehaviour
{
	IEnumerator Start()
	{
		float roomWidth = 240.0f;
		float roomHeight = 135.0f;
		float prevAspect = -1.0f;

		Camera cam = Camera.main;
		while (true)
		{
			float aspect = (float)Screen.width / (float)Screen.height;
			if (aspect != prevAspect)
			{
				// At 4:3, viewWidth is 135 × 1.333 = 180, so viewPercent is 0.75 and the rect is
				// height 0.75 at y 0.125; an exact 16:9 match leaves the rect unchanged.
				float viewWidth = roomHeight * aspect;
				if (viewWidth > roomWidth)
				{
					float viewPercent = roomWidth / viewWidth;
					cam.rect = new Rect((1.0f - viewPercent) / 2.0f, 0.0f, viewPercent, 1.0f);
				}
				else if (viewWidth < roomWidth)
				{
					float viewPercent = viewWidth / roomWidth;
					cam.rect = new Rect(0.0f, (1.0f - viewPercent) / 2.0f, 1.0f, viewPercent);
				}
				prevAspect = aspect;
			}
			yield return null;
		}
	}
}
