/*
 * Keeps a coin count that pays for hints and walks through hint stages in a fixed order. Start
 * joins the six serialized stage arrays into one sequence and loads the saved coin totals. Each
 * frame, Update skips past every stage whose completion condition already holds, so the stage
 * index is worked out again from scene state instead of being saved. Update then shows the first
 * currentRevealedHints hint slots and the buy button. CoinCollected adds to both coin totals and
 * RevealHint spends them. PerformStateSave writes the state to UserData, both when StateSaver
 * raises its event and right after each change.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms.GameCenter;

public class HintsSystem : Singleton<HintsSystem>
{
    [SubjectNerd.Utilities.Reorderable]
    [SerializeField]
    HintStage[] hintStages1;
    [SubjectNerd.Utilities.Reorderable]
    [SerializeField]
    HintStage[] hintStages2;
    [SubjectNerd.Utilities.Reorderable]
    [SerializeField]
    HintStage[] hintStages3;
    [SubjectNerd.Utilities.Reorderable]
    [SerializeField]
    HintStage[] hintStages4;
    [SubjectNerd.Utilities.Reorderable]
    [SerializeField]
    HintStage[] hintStages5;
    [SubjectNerd.Utilities.Reorderable]
    [SerializeField]
    HintStage[] hintStages6;

    [SerializeField]
    GameObject[] _hintsObjs;
    [SerializeField]
    Text[] _hintsTxts;
    [SerializeField]
    TextMesh availableCoinsTxt;
    [SerializeField]
    TextMesh foundCoinsTxt;
    [SerializeField]
    TextMesh buyHintTxt;
    [SerializeField]
    GameObject buyHintBtn;
    [SerializeField]
    AudioClip _buyHintSound;
    [SerializeField]
    int totalCoinsInGame;

    [SerializeField]
    GameObject _achievement10Coins;
    [SerializeField]
    GameObject _achievement30Coins;
    [SerializeField]
    GameObject _achievement60Coins;

    public int TotalCoinsInGame => totalCoinsInGame;
    /// <summary>
    /// RevealHint is the only shown code that lowers AvailableCoins below CoinsFound, so the two
    /// stay equal until the first hint is bought.
    /// </summary>
    public bool IsNotUseHints => CoinsFound == AvailableCoins;
    public int AvailableCoins { get; private set; }
    public int CoinsFound { get; private set; }
    HintStage[] _hintStages;
    /// <summary>
    /// Reset to 0 in Start; Update then advances it past every stage that is already complete.
    /// </summary>
    int currentStageIndex;
    /// <summary>
    /// This count belongs to the current stage only. It is saved and loaded under a key built from
    /// that stage's Name.
    /// </summary>
    int currentRevealedHints;

    void Start()
    {
        // Stages are checked in this order, so the order of the arrays and of their elements sets
        // the order of play.
        _hintStages = hintStages1.Concat(hintStages2).Concat(hintStages3).Concat(hintStages4).Concat(hintStages5).Concat(hintStages6).ToArray();
        AvailableCoins = UserData.GetInt("SaveSate-Hints-AvailableCoins", 0);
        CoinsFound = UserData.GetInt("SaveSate-Hints-CoinsFound", 0);
        currentStageIndex = 0;
        // CurrentStage is null when no stages are set, and every use below checks for that first.
        if (CurrentStage != null)
        {
            currentRevealedHints = UserData.GetInt("SaveSate-Hints-Stage" + CurrentStage.Name + "-Count", 0);
        }
        else
        {
            currentRevealedHints = 0;
        }

        // OnDestroy removes this handler, so the static event keeps no reference to a destroyed
        // object.
        StateSaver.PerformStateSave += PerformStateSave;
    }

    void OnDestroy()
    {
        StateSaver.PerformStateSave -= PerformStateSave;
    }

    void PerformStateSave()
    {
        UserData.SetInt("SaveSate-Hints-AvailableCoins", AvailableCoins);
        UserData.SetInt("SaveSate-Hints-CoinsFound", CoinsFound);
        if (CurrentStage != null)
        {
            UserData.SetInt("SaveSate-Hints-Stage" + CurrentStage.Name + "-Count", currentRevealedHints);
        }
    }

    void Update()
    {
        // A loop, not an if, so several stages that are already complete are skipped in one frame.
        // For example, if the conditions of stages 0 and 1 both hold at load, the index goes from
        // 0 to 2 in the first Update.
        while (CurrentStage != null && CurrentStage.CompleteConditions.Object.activeSelf == CurrentStage.CompleteConditions.IsActive)
        {
            currentStageIndex++;
            if (CurrentStage != null)
            {
                // Each new stage loads its own saved count, which defaults to 0, so hints bought
                // in one stage never show in another.
                currentRevealedHints = UserData.GetInt("SaveSate-Hints-Stage" + CurrentStage.Name + "-Count", 0);
            }
        }

        if (CurrentStage != null)
        {
            // The hint text array must line up with the slot array, and the stage must have at
            // least currentRevealedHints hints.
            for (int i = 0; i < _hintsObjs.Length; i++)
            {
                if (i < currentRevealedHints)
                {
                    _hintsObjs[i].SetActive(true);
                    // Turns the two-character sequence backslash-n typed into serialized text into
                    // a real line break.
                    _hintsTxts[i].text = CurrentStage.Hints[i].Replace("\\n", System.Environment.NewLine);
                }
                else
                {
                    _hintsObjs[i].SetActive(false);
                }
            }
        }

        availableCoinsTxt.text = AvailableCoins.ToString();
        foundCoinsTxt.text = $"发现的金币总数: <color=yellow>{CoinsFound}</color>/<color=yellow>{totalCoinsInGame}</color>";
        // The button shows only while the current stage still has hints left to reveal.
        if (CurrentStage != null && currentRevealedHints < CurrentStage.Hints.Length)
        {
            buyHintTxt.text = "解锁新提示?";
            buyHintBtn.SetActive(true);
        }
        else
        {
            buyHintTxt.text = "没有更多提示...";
            buyHintBtn.SetActive(false);
        }
    }

    public void CoinCollected()
    {
        CoinsFound++;
        AvailableCoins++;
        PerformStateSave();

        // Equality tests fire each achievement on the single collect that reaches that count.
        if (CoinsFound == 10)
        {
            _achievement10Coins.SetActive(true);
        }
        if (CoinsFound == 30)
        {
        _achievement30Coins.SetActive(true);
        }
        if (CoinsFound == 60)
        {
            _achievement60Coins.SetActive(true);
        }
    }

    public void RevealHint()
    {
        // Relies on a current stage existing. Update hides the buy button when there is none.
        if (currentRevealedHints < CurrentStage.Hints.Length && CanBuyNextHint)
        {
            SoundManager.Play(_buyHintSound, 1);
            AvailableCoins -= NextHintCost;
            // Hint slots slide in from x = -200. The third slot (index 2) slides in from +200
            // instead.
            float startX = -200;
            if (currentRevealedHints == 2)
            {
                startX *= -1;
            }
            // From() tweens from startX back to the slot's present local x over one second.
            _hintsObjs[currentRevealedHints].transform.DOLocalMoveX(startX, 1).From();
            // Incremented after the tween so the index still points at the slot being revealed.
            currentRevealedHints++;
            PerformStateSave();

            // The event name ends with the zero-based index just revealed. For example, the first
            // hint of stage "A" sends "Game:RevealHint:A0".
            Analytics.SendEvent($"Game:RevealHint:{CurrentStage.Name}{currentRevealedHints - 1}");
        }
    }

    public void Return()
    {
        Singleton<HintButton>.Instance.gameObject.SetActive(true);
    }

    HintStage CurrentStage => currentStageIndex < _hintStages.Length ? _hintStages[currentStageIndex] : null;
    /// <summary>
    /// Every hint costs one coin.
    /// </summary>
    public int NextHintCost => 1;
    public bool CanBuyNextHint => AvailableCoins >= NextHintCost;

    [System.Serializable]
    class HintStage
    {
        public string Name;
        [SubjectNerd.Utilities.Reorderable]
        public string[] Hints;
        public CompleteCondition CompleteConditions;
    }

    [System.Serializable]
    class CompleteCondition
    {
        public GameObject Object;
        public bool IsActive;
    }
}
