/*
 * Wanders a fish to random points inside a local-space rectangle, flipping it to face each move,
 * and lets other code pick it up so it follows the mouse. Hold stops the wandering coroutine and
 * tweens and doubles the fish's scale. Release resets the scale to one and restarts wandering.
 * Fishing reads Name and the shaking time range.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Fish : MonoBehaviour
{
    [SerializeField]
    private float _xMin = -120f;
    [SerializeField]
    private float _xMax = 120f;
    [SerializeField]
    private float _yMin = -60f;
    [SerializeField]
    private float _yMax = 60f;
    [SerializeField]
    private float _durationMin = 1f;
    [SerializeField]
    private float _durationMax = 5;

    public string Name;
    public float ShakingTimeMin = 1f;
    public float ShakingTimeMax = 3f;
    public int RarityPoints = 20;

    private Coroutine _movingCoroutine;
    private bool _isHeld = false;
    
    // Start is called before the first frame update
    void Start()
    {
        SetRandomPosition();
        _movingCoroutine = StartCoroutine(MovingRoutine());
    }

    // Update is called once per frame
    void Update()
    {
        if (_isHeld)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            transform.position = new Vector3(mousePos.x, mousePos.y, 0);
        }
    }

    private IEnumerator MovingRoutine()
    {
        while (true)
        {
            var target = new Vector2(Random.Range(_xMin, _xMax), Random.Range(_yMin, _yMax));
            var duration = Random.Range(_durationMin, _durationMax);

            // X scale becomes -1 when the target lies to the left, so the sprite faces its
            // direction of travel.
            transform.localScale = new Vector3(target.x < transform.localPosition.x ? -1 : 1, 1, 1);
            transform.DOLocalMove(target, duration);
            // Waits out the tween's full duration before picking the next target, so moves never
            // overlap.
            yield return new WaitForSeconds(duration);
        }
    }

    private void SetRandomPosition()
    {
        transform.localPosition = new Vector2(Random.Range(_xMin, _xMax), Random.Range(_yMin, _yMax));
    }

    public void Hold()
    {
        _isHeld = true;
        // Multiplies the current scale, so a left-facing fish becomes (-2, 2, 2); Release then
        // sets it back to one, facing right.
        transform.localScale *= 2;
        StopCoroutine(_movingCoroutine);
        transform.DOKill();
    }

    public void Release()
    {
        _isHeld = false;
        transform.localScale = Vector3.one;
        _movingCoroutine = StartCoroutine(MovingRoutine());
    }
}
