/*
 * Plays the final score as a DOTween sequence. One coin turns yellow per coin found, then the last
 * ones turn red, one per coin spent. The score text updates at each step, and the sequence ends by
 * re-enabling the menu button.
 */
using DG.Tweening;
using UnityEngine;

public class ScoreBoard : MonoBehaviour
{
    [SerializeField] private SpriteRenderer[] coins;
    [SerializeField] private Sprite CoinYellow;
    [SerializeField] private Sprite CoinRed;
    [SerializeField] private AudioClip yellowCoinSound;
    [SerializeField] private AudioClip redCoinSound;
    [SerializeField] private int _scoreForCoinFound = 5;
    [SerializeField] private int _scoreDecreaseForCoinUsed = 3;
    [SerializeField] private TextMesh scoreTxt;
    [SerializeField] private GameObject _scoreBoardFinishInsurance;

    public void Go()
    {
        // The insurance object is switched on at the end of Go, so a later call runs the same
        // steps with zero intervals and no sounds.
        var isAnimate = !_scoreBoardFinishInsurance.activeInHierarchy;
        var sequence = DG.Tweening.DOTween.Sequence();

        var count = 0;
        var score = 0;
        var maxScore = Singleton<HintsSystem>.Instance.TotalCoinsInGame * _scoreForCoinFound;

        // Example at 5 points per find and 3 per use: 4 coins found with 1 still available raises
        // the score to 20, then three coins turn red and it ends at 11.
        for (var i = 0; i < Singleton<HintsSystem>.Instance.CoinsFound; i++)
        {
            sequence.AppendCallback(() =>
            {
                coins[count++].sprite = CoinYellow;
                score += _scoreForCoinFound;
                scoreTxt.text = $"Score: {score}/{maxScore}";
                if (isAnimate)
                {
                    SoundManager.Play(yellowCoinSound);
                }
            }).AppendInterval(isAnimate ? 0.25f : 0f);
        }

        sequence.AppendInterval(isAnimate ? 0.5f : 0f);
        for (var i = 0; i < Singleton<HintsSystem>.Instance.CoinsFound - Singleton<HintsSystem>.Instance.AvailableCoins; i++)
        {
            sequence.AppendCallback(() =>
            {
                // count is shared by the closures, so red coins start at the last yellow coin and
                // move back toward the first.
                coins[--count].sprite = CoinRed;
                score -= _scoreDecreaseForCoinUsed;
                scoreTxt.text = $"Score: {score}/{maxScore}";
                if (isAnimate)
                {
                    SoundManager.Play(redCoinSound);
                }
            }).AppendInterval(isAnimate ? 0.25f : 0f);
        }

        sequence.AppendCallback(() => { Singleton<ReturnToMenu>.Instance.SetEnabled(true); });
        _scoreBoardFinishInsurance.SetActive(true);
    }
}
