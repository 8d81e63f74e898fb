/*
 * Plays the ending: it disables return-to-menu, crossfades the music, fades in this object's text,
 * moves the scoreboard and starts it. If _scoreBoardFinishInsurance is already active, every
 * duration is zero and all of it happens at once.
 */
using DG.Tweening;
using UnityEngine;

public class End : MonoBehaviour
{
    [SerializeField]
    private AudioSource[] musics;
    [SerializeField]
    private AudioSource[] musicsToEnables;
    [SerializeField]
    private ScoreBoard scoreBoard;

    [SerializeField]
    private GameObject _scoreBoardFinishInsurance;

    void Start()
    {
        bool setupMusic = !_scoreBoardFinishInsurance.activeInHierarchy;

        Singleton<ReturnToMenu>.Instance.SetEnabled(false);

        foreach (var music in musics)
        {
            music.DOFade(0f, setupMusic ? 3f : 0f);
        }

        foreach (var music in musicsToEnables)
        {
            music.DOFade(1f, setupMusic ? 3f : 0f);
        }

        TextMesh txt = GetComponent<TextMesh>();
        // Normal timeline: a 3 s wait, a 1 s text fade to opaque white, a 2 s wait, a 0.5 s
        // scoreboard move to local y 10 and a 1 s wait, so Go runs about 7.5 s after Start.
        DOTween.Sequence()
            .AppendInterval(setupMusic ? 3f : 0f)
            .Append(DOTween.To(() => txt.color, color => txt.color = color, new Color(1f, 1f, 1f, 1f), setupMusic ? 1f : 0))
            .AppendInterval(setupMusic ? 2f : 0)
            .Append(scoreBoard.transform.DOLocalMoveY(10, setupMusic ? 0.5f : 0f))
            .AppendInterval(setupMusic ? 1f : 0f)
            .AppendCallback(delegate { scoreBoard.Go(); });
    }
}
