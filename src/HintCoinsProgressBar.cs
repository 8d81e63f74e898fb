/*
 * Builds a row with one sprite per coin in the game and recolours the sprites only when
 * HintsSystem's found or available counts change.
 */
using UnityEngine;

public class HintCoinsProgressBar : MonoBehaviour
{
    [SerializeField] private Sprite _redCoin;
    [SerializeField] private Sprite _yellowCoin;
    [SerializeField] private float _startX;
    [SerializeField] private float _deltaX;

    private SpriteRenderer[] _coins;
    private int foundCoins;
    private int availableCoins;
    
    private void Start()
    {
        _coins = new SpriteRenderer[HintsSystem.Instance.TotalCoinsInGame];
        for (int i = 0; i < _coins.Length; i++)
        {
            var coin = new GameObject("Coin");
            coin.transform.parent = transform;
            // Coin i sits at _startX + _deltaX * i along the local x axis.
            coin.transform.localPosition = new Vector3(_startX + _deltaX * i, 0);
            _coins[i] = coin.AddComponent<SpriteRenderer>();
        }
    }

    private void Update()
    {
        if (foundCoins != HintsSystem.Instance.CoinsFound || availableCoins != HintsSystem.Instance.AvailableCoins)
        {
            foundCoins = HintsSystem.Instance.CoinsFound;
            availableCoins = HintsSystem.Instance.AvailableCoins;
            
            for (var i = 0; i < foundCoins; i++)
            {
                // Of the found coins, the first availableCoins are yellow and the rest red; 3
                // found and 1 available gives yellow, red, red. Unfound coins keep no sprite.
                _coins[i].sprite = i < availableCoins ? _yellowCoin : _redCoin;
            }
        }
    }
}
