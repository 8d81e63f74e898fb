/*
 * Spawns rising bubbles from the coral and, on request, reveals a single gold-coin bubble.
 * EmitBubbles creates a random batch of child bubbles that tween upward and destroy themselves
 * when they arrive. EmitBubbleWithGoldCoin shows the coin bubble only when neither it nor its
 * taken state is active.
 */
using DG.Tweening;
using UnityEngine;

public class Coral : MonoBehaviour
{
    [SerializeField]
    private GameObject _bubblePrefab;
    [SerializeField]
    private int _minAmount = 2;
    [SerializeField]
    private int _maxAmount = 7;
    [SerializeField]
    private float _height = 80f;
    [SerializeField]
    private float _minDuration = 2f;
    [SerializeField]
    private float _maxDuration = 5f;
    [SerializeField]
    private float _maxDeviation = 5f;

    [SerializeField]
    private float _originOfEmit = 10f;

    [SerializeField]
    private GameObject _bubbleWithGoldCoin;
    [SerializeField]
    private GameObject _bubbleWithGoldCoinTaken;


    public void EmitBubbles()
    {
        // The int overload excludes its max, so the +1 makes the count 2 to 7 inclusive with the
        // defaults.
        var amount = Random.Range(_minAmount, _maxAmount + 1);
        for (int i = 0; i < amount; i++)
        {
            // The Vector2 converts with z 0. The line after the Instantiate then forces world z to 1.
            Vector3 random = new Vector2(Random.Range(-_maxDeviation, _maxDeviation), _originOfEmit);
            var bubble = Instantiate(_bubblePrefab, transform.position + random, Quaternion.identity, transform);
            bubble.transform.position = new Vector3(bubble.transform.position.x, bubble.transform.position.y, 1f);
            // The target is a fixed local y of _height, not an offset, so every bubble ends at the
            // same height wherever it started; each bubble gets its own 2 to 5 second duration.
            bubble.transform.DOLocalMoveY(_height, Random.Range(_minDuration, _maxDuration)).OnComplete(() => Destroy(bubble.gameObject));
        }
    }

    public void EmitBubbleWithGoldCoin()
    {
        // Blocks a second coin bubble while one is showing or after it has been taken.
        if (!_bubbleWithGoldCoinTaken.activeInHierarchy && !_bubbleWithGoldCoin.activeInHierarchy)
        {
            _bubbleWithGoldCoin.SetActive(true);
        }
    }
}
