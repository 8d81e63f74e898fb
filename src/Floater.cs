/*
 * Bobs the object forever between its start position and a point _height lower, or to the left
 * when horizontal, taking _duration for each direction.
 */
using DG.Tweening;
using UnityEngine;

public class Floater : MonoBehaviour
{
	[SerializeField]
	private bool _isHorizontal;
	[SerializeField]
	private bool _snapping;
	[SerializeField]
	private float _height = 5.0f;
	[SerializeField]
	private float _duration = 2.5f;

	private void Start()
	{
		if (!_isHorizontal)
		{
			transform.DOLocalMoveY(transform.localPosition.y - _height, _duration, _snapping)
				.SetLoops(-1, LoopType.Yoyo);
		}
		else
		{
			transform.DOLocalMoveX(transform.localPosition.x - _height, _duration, _snapping)
				.SetLoops(-1, LoopType.Yoyo);
		}
	}
}
