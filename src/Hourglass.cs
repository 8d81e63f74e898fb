/*
 * Shows the sprite only while CameraManager reports IsShowHourglass, checked every frame.
 */
using UnityEngine;

public class Hourglass : MonoBehaviour
{
    SpriteRenderer _spriteRenderer;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

	void Start()
    {
    }

	void Update()
    {
        _spriteRenderer.enabled = Singleton<CameraManager>.Instance.IsShowHourglass;
	}
}
