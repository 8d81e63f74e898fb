/*
 * Plays the opening text and then loads the game scene. Four lines fade in one after another,
 * hold, and fade out together. The loading text then appears, and the Game scene loads when the
 * sequence ends.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class OpeningCutsceneController : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI _line1;

    [SerializeField]
    TextMeshProUGUI _line2;

    [SerializeField]
    TextMeshProUGUI _line3;

    [SerializeField]
    TextMeshProUGUI _line4;

    [SerializeField]
    TextMesh _loadingText;

    [SerializeField]
    float _appearanceTime = 2;

    [SerializeField]
    float _appearanceTimeForLastLine = 3;

    [SerializeField]
    float _timeToWaitAtTheEnd = 5;

    [SerializeField]
    float _fadeOutTime = 3;

    [SerializeField]
    float _fadeOutTimeForLastLine = 4;

    AsyncOperation _sceneLoader;
	
    // Use this for initialization
    void Start()
    {
        // The cursor stays hidden for the whole cutscene.
        Cursor.visible = false;
        // With the defaults the lines finish fading in at 9 s and the hold ends at 14 s. The
        // joined fade-outs start together and the longest ends at 18 s. The loading text is white
        // at 18.5 s, and the scene loads then.
        DOTween.Sequence ()
            .Append (_line1.DOColor(Color.white, _appearanceTime).SetEase(Ease.Linear))
            .Append (_line2.DOColor(Color.white, _appearanceTime).SetEase(Ease.Linear))
            .Append (_line3.DOColor(Color.white, _appearanceTime).SetEase(Ease.Linear))
            .Append (_line4.DOColor(Color.white, _appearanceTimeForLastLine).SetEase(Ease.Linear))
            .AppendInterval (_timeToWaitAtTheEnd)
            .Append (_line1.DOColor(Color.clear, _fadeOutTime).SetEase(Ease.Linear))
            .Join (_line2.DOColor(Color.clear, _fadeOutTime).SetEase(Ease.Linear))
            .Join (_line3.DOColor(Color.clear, _fadeOutTime).SetEase(Ease.Linear))
            .Join (_line4.DOColor(Color.clear, _fadeOutTimeForLastLine).SetEase(Ease.Linear))
            .Append (DOTween.To(() => _loadingText.color, (Color val) => _loadingText.color = val, Color.white, 0.5f))
            .AppendCallback (() => 
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Game");    
                });
    }
}
