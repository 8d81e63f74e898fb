/*
 * Shows the end-of-game board: a grid of coin sprites, chests for every ten unspent coins, and a
 * score text, animated by one DOTween sequence. Awake restores the last shown counts from UserData
 * and redraws the board without animation. UpdateScore then queues steps that raise those counts
 * to the HintsSystem totals: newly found coins, newly used coins (which hide chests), then chest
 * openings. The last callback saves the counts and clears the first-time flag, and camera movement
 * stays off until then.
 */
using DG.Tweening;
using UnityEngine;

public class EndScore : MonoBehaviour
{
    [SerializeField]
    private Transform _board;
    [SerializeField]
    private GameObject[] _chests;
    [SerializeField]
    private GameObject[] _chestsItems;
    [SerializeField]
    private GameObject _theEndQM;
    [SerializeField]
    private GameObject _theEndAllFound;
    [SerializeField]
    private GameObject _goldPickaxe;
    [SerializeField]
    private GameObject _goldPickaxeActivated;

    [SerializeField]
    private AudioClip _coinSound;

    [SerializeField]
    private AudioClip _chestShowSound;

    [SerializeField]
    private AudioClip _chestHideSound;

    [SerializeField]
    private AudioClip _chestOpenSound;

    [SerializeField]
    private Vector2 _firstCoinPosition;

    [SerializeField]
    private Vector2 _coinsOffset;

    [SerializeField]
    private Sprite _yellowCoin;

    [SerializeField]
    private Sprite _redCoin;

    [SerializeField]
    private int _coinRows;

    [SerializeField]
    private int _coinColumns;

    [SerializeField]
    private float _coinsSpeed = 1f;

    [SerializeField]
    private float _startWaitTime = 0.5f;

    [SerializeField]
    private float _chestWaitTime = 0.5f;

    [SerializeField]
    private float _downY = 6.5f;

    [SerializeField]
    private int _scoreForCoinFound = 5;

    [SerializeField]
    private int _scoreDecreaseForCoinUsed = 3;

    [SerializeField]
    private TextMesh scoreTxt;

    [SerializeField]
    private GameObject _achievementFinishWithoutHints;

    /// <summary>
    /// These are the counts currently shown on the board; sequence callbacks advance them one step
    /// at a time, and they are the values saved at the end.
    /// </summary>
    private int _coinsFound;
    private int _openChests;
    private int _usedCoins;
    private SpriteRenderer[] _coins;
    private Transform _coinsParent;
    private Sequence _sequence;
    
    private void Awake()
    {
        PRISATORGameJUCall.GetInstance().logi("EndScore Awake");
        _coinsFound = UserData.GetInt("EndScoreCoinsFound", 0);
        _usedCoins = UserData.GetInt("EndScoreUsedCoins", 0);
        _openChests = UserData.GetInt("EndScoreOpenChests", 0);

        _coinsParent = new GameObject("Coins").transform;
        _coinsParent.parent = _board;
        _coinsParent.localPosition = Vector3.zero;
        // Coins are stored row by row at index y * columns + x, so filling indices 0..n fills the
        // first row left to right before moving down.
        _coins = new SpriteRenderer[_coinColumns * _coinRows];
        for (var x = 0; x < _coinColumns; x++)
        {
            for (var y = 0; y < _coinRows; y++)
            {
                var obj = new GameObject("Coin");
                obj.transform.parent = _coinsParent;
                obj.transform.localPosition = _firstCoinPosition + new Vector2(_coinsOffset.x * x, _coinsOffset.y * y);
                _coins[y * _coinColumns + x] = obj.AddComponent<SpriteRenderer>();
                _coins[y * _coinColumns + x].sortingOrder = 3;
            }
        }

        if (!IsFirstTime)
        {
            _board.localPosition = new Vector3(_board.localPosition.x, _downY, _board.localPosition.z);
            for (int i = 0; i < _coinsFound; ++i)
            {
                _coins[i].sprite = _yellowCoin;
            }
            // Red covers the last _usedCoins of the found coins: with 25 found and 8 used, coins
            // 17 to 24 turn red over the yellow.
            for (int i = _coinsFound - _usedCoins; i < _coinsFound; ++i)
            {
                _coins[i].sprite = _redCoin;
            }

            // One chest item is shown for each full ten unspent coins: 25 found and 8 used gives
            // 17 / 10 = 1.
            var chestNumber = (_coinsFound - _usedCoins) / 10;
            for (var i = 0; i < chestNumber; ++i)
            {
                _chestsItems[i].SetActive(true);
            }
            UpdateScoreText();
        }
    }

    public void UpdateScore()
    {
        // A playing sequence means the ending animation is already running, so a second call
        // returns instead of queueing another.
        if (_sequence != null && _sequence.IsPlaying())
        {
            return;
        }

        UpdateScoreText();



        if (IsFirstTime)
        {
            Analytics.SendEventValue("Game:FirstEnd:CointsFound", Singleton<HintsSystem>.Instance.CoinsFound);
            Analytics.SendEventValue("Game:FirstEnd:AvailableCoins", Singleton<HintsSystem>.Instance.AvailableCoins);
            Analytics.SendEventValue("Game:FirstEnd:CoinsUsed", Singleton<HintsSystem>.Instance.CoinsFound - Singleton<HintsSystem>.Instance.AvailableCoins);
        }
        Analytics.SendEventValue("Game:End:CointsFound", Singleton<HintsSystem>.Instance.CoinsFound);
        Analytics.SendEventValue("Game:End:AvailableCoins", Singleton<HintsSystem>.Instance.AvailableCoins);
        Analytics.SendEventValue("Game:End:CoinsUsed", Singleton<HintsSystem>.Instance.CoinsFound - Singleton<HintsSystem>.Instance.AvailableCoins);

        Singleton<CameraManager>.Instance.DisableMovement(true);
        _sequence = DOTween.Sequence();

        // The first time, the board slides down after two seconds. On later visits, the start
        // pause is added only when new coins were found.
        if (IsFirstTime)
        {
            _sequence.AppendInterval(2f).Append(_board.DOLocalMoveY(_downY, 0.25f));
        }
        else if (_coinsFound < Singleton<HintsSystem>.Instance.CoinsFound)
        {
            _board.transform.localPosition = new Vector3(_board.transform.localPosition.x, _downY);
            _sequence.AppendInterval(_startWaitTime);
        }

        // coinIndex is declared outside the loop because the used-coin loop below reads its final
        // value, which is the total found count.
        var coinIndex = _coinsFound;
        for (; coinIndex < Singleton<HintsSystem>.Instance.CoinsFound; ++coinIndex)
        {
            // Callbacks run later, during playback, so each one bumps _coinsFound and repaints
            // every coin from the fields rather than using coinIndex.
            _sequence.AppendInterval(1f / _coinsSpeed).AppendCallback(() =>
            {
                _coinsFound++;
                UpdateScoreText();
                SoundManager.Play(_coinSound);

                for (int x = 0; x < _coinsFound; ++x)
                {
                    _coins[x].sprite = _yellowCoin;
                }
                for (int x = _coinsFound - _usedCoins; x < _coinsFound; ++x)
                {
                    _coins[x].sprite = _redCoin;
                }
            });

            // A chest step follows each coin that brings the unspent count to a multiple of ten;
            // with 3 used, this happens after the 13th coin, the 23rd coin and so on.
            if ((coinIndex + 1 - _usedCoins) % 10 == 0)
            {
                _sequence.AppendInterval(_chestWaitTime).AppendCallback(() =>
                {
                    // Chest index from the unspent count at playback time, e.g. 20 found and 10
                    // used gives chest 0; the bounds check skips chests beyond the array.
                    int index = (_coinsFound - _usedCoins) / 10 - 1;
                    if (index < _chests.Length)
                    {
                        _chests[index].SetActive(true);
                    }
                    SoundManager.Play(_chestShowSound);
                }).AppendInterval(_chestWaitTime);
            }
        }

        // Coins used is the found total minus the coins still available; only the difference from
        // the used count already shown is animated.
        if (_usedCoins < Singleton<HintsSystem>.Instance.CoinsFound - Singleton<HintsSystem>.Instance.AvailableCoins)
        {
            _sequence.AppendInterval(_startWaitTime);
        }

        for (var i = _usedCoins; i < Singleton<HintsSystem>.Instance.CoinsFound - Singleton<HintsSystem>.Instance.AvailableCoins; ++i)
        {
            _sequence.AppendInterval(1f / _coinsSpeed).AppendCallback(() =>
            {
                _usedCoins++;
                UpdateScoreText();
                SoundManager.Play(_coinSound);

                for (int x = 0; x < _coinsFound; ++x)
                {
                    _coins[x].sprite = _yellowCoin;
                }
                for (int x = _coinsFound - _usedCoins; x < _coinsFound; ++x)
                {
                    _coins[x].sprite = _redCoin;
                }
            });

            // coinIndex now holds the found total, so coinIndex - i is the unspent count before
            // this coin is spent. With 20 found and 0 used, i=0 hides chest (20-1+1)/10-1 = 1 and
            // i=10 hides chest 0.
            if ((coinIndex - i) % 10 == 0 && coinIndex - i > 0)
            {
                _sequence.AppendCallback(() =>
                {
                    int index = (_coinsFound - _usedCoins + 1) / 10 - 1;
                    _chests[index].SetActive(false);
                    SoundManager.Play(_chestHideSound);
                }).AppendInterval(_chestWaitTime);
            }
        }

        // One opening is queued per full ten available coins not yet opened: 23 available with 1
        // open queues a single opening, for chest index 1.
        if (_openChests < Singleton<HintsSystem>.Instance.AvailableCoins / 10)
        {
            _sequence.AppendInterval(_startWaitTime);
        }

        for (var i = _openChests; i < Singleton<HintsSystem>.Instance.AvailableCoins / 10; ++i)
        {
            _sequence.AppendInterval(_chestWaitTime).AppendCallback(() =>
            {
                _openChests++;
                _chests[_openChests - 1].SetActive(false);
                _chestsItems[_openChests - 1].SetActive(true);
                SoundManager.Play(_chestOpenSound);
            }).AppendInterval(_chestWaitTime);
        }

        _sequence.AppendCallback(() =>
        {
            // The pickaxe pair is switched on only once, guarded by whether the activated object
            // is already active in the hierarchy.
            var allCoinsFound = _coinsFound >= Singleton<HintsSystem>.Instance.TotalCoinsInGame;
            _theEndQM.SetActive(!allCoinsFound);
            _theEndAllFound.SetActive(allCoinsFound);

            if (Singleton<HintsSystem>.Instance.IsNotUseHints)
            {
                _achievementFinishWithoutHints.SetActive(true);
            }

            if (!_goldPickaxeActivated.activeInHierarchy && allCoinsFound)
            {
                _goldPickaxeActivated.SetActive(true);
                _goldPickaxe.SetActive(allCoinsFound);
            }

            UserData.SetInt("EndScoreCoinsFound", _coinsFound);
            UserData.SetInt("EndScoreUsedCoins", _usedCoins);
            UserData.SetInt("EndScoreOpenChests", _openChests);
            UserData.SetInt("EndScoreFirstTime", 0);

            Singleton<CameraManager>.Instance.EnableMovement();
        });
    }

    /// <summary>
    /// True until the first ending sequence finishes; a missing key reads as 1.
    /// </summary>
    private bool IsFirstTime
    {
        get
        {
            return UserData.GetInt("EndScoreFirstTime", 1) == 1;
        }
    }

    /// <summary>
    /// With the defaults, 20 found and 4 used out of 30 gives 20×5 − 4×3 = 88, shown as "Score:
    /// 88/150".
    /// </summary>
    private void UpdateScoreText()
    {
        int allScore = Singleton<HintsSystem>.Instance.TotalCoinsInGame * _scoreForCoinFound;
        int finalScore = _coinsFound * _scoreForCoinFound - _usedCoins * _scoreDecreaseForCoinUsed;
        scoreTxt.text = "Score: " + finalScore + "/" + allScore;
    }
}
