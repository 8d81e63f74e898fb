/*
 * Drives the menu start button. It pulses in size forever and changes its label when saved state
 * exists. On click it fades the screen to black, then loads the Game scene to continue or the
 * opening cutscene for a new game.
 */
using DG.Tweening;
using UnityEngine;

public class StartBtn : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer black;

    [SerializeField]
    TextMesh _loadingText;

    AsyncOperation _gameSceneLoader;
    
	void Start () 
    {
        transform.DOScale(1.1f, 0.5f).SetEase(Ease.OutQuad).SetLoops(-1, LoopType.Yoyo);
        if (StateSaver.StateAvailable) GetComponent<TextMesh> ().text = "继续";
	}
	
    private void OnMouseDown()
    {
        Cursor.visible = false;
        if (StateSaver.StateAvailable)
        {
            Analytics.SendEvent("Menu:Continue");
        }
        else
        {
            Analytics.SendEvent("Menu:Start");
        }
        
        // Joined tweens run together, so the loading text, shown only when continuing, appears
        // during the 0.5 s fade. The callback runs after that.
        var sequence = DOTween.Sequence().Join(black.DOFade(1, 0.5f));
        if (StateSaver.StateAvailable) 
        {
            sequence.Join(DOTween.To(() => _loadingText.color, (Color val) => _loadingText.color = val, Color.white, 0.5f));
        }
        sequence.AppendCallback(() => 
        {
            if (StateSaver.StateAvailable)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
                return;
            }
            UnityEngine.SceneManagement.SceneManager.LoadScene("OpeningCutscene");
        });
    }
}
