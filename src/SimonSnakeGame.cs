/*
 * Runs a memory game with four snakes. A random song of digits 0 to 3 is generated, and the player
 * repeats it note by note through NotePlayed. The very first note pressed counts as a loss, which
 * plays the song back. Any wrong note also loses: the snakes turn angry, a new song is drawn and
 * played back. Matching the whole song plays the solved sound and swaps the listed objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// manages initial room state and dynamic game state based on the snake button click
/// </summary>
public class SimonSnakeGame : MonoBehaviour
{
    [SerializeField] private float _soundsVolume = 0.5f;
    [SerializeField] private int songLength;
    [SerializeField] private GameObject[] IdleSnake;
    [SerializeField] private GameObject[] AngrySnake;
    [SerializeField] private AudioClip[] NotesSounds;
    [SerializeField] private AudioClip SolvedSound;
    [SerializeField] private AudioClip WrongSound;
    [SerializeField] private GameObject[] toDisable;
    [SerializeField] private GameObject[] toEnable;

    private string correctSong;
    private string playedSong;
    private bool firstTime;

    private void Start()
    {
        firstTime = true;
        RandomizeSong();
    }

    private void RandomizeSong()
    {
        correctSong = "";
        playedSong = "";
        for (int i = 0; i < songLength; i++)
        {
            // The integer Random.Range excludes its upper bound, so each digit is 0, 1, 2 or 3,
            // matching the four snake and sound indices.
            correctSong += Random.Range(0, 4);
        }
    }

    public void NotePlayed(string note)
    {
        if (firstTime)
        {
            firstTime = false;
            StartCoroutine(Lose(true));
            return;
        }

        playedSong += note;

        // Notes pressed after the song is complete are ignored: playedSong keeps growing but
        // nothing else happens.
        if (string.IsNullOrEmpty(correctSong) || playedSong.Length > correctSong.Length)
        {
            return;
        }

        // Checks only the prefix: for song 2013, pressing 2 and then 0 is accepted, and a 3 next
        // loses.
        if (correctSong.Substring(0, playedSong.Length) != playedSong)
        {
            StartCoroutine(Lose());
            return;
        }
        SoundManager.Play(NotesSounds[int.Parse(note)], _soundsVolume);

        if (playedSong == correctSong)
        {
            Win();
        }
    }

    private void Win()
    {
        SoundManager.Play(SolvedSound);
        foreach (var obj in toDisable)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }

        foreach (var obj in toEnable)
        {
            if (obj != null)
            {
                obj.SetActive(true);
            }
        }
    }

    private IEnumerator Lose(bool first = false)
    {
        Singleton<CameraManager>.Instance.DisableMovement();
        SoundManager.Play(WrongSound, _soundsVolume);
        foreach (var obj in IdleSnake)
        {
            obj.SetActive(false);
        }

        foreach (var obj in AngrySnake)
        {
            obj.SetActive(true);
        }

        // A new song is drawn and the player's progress is reset before the replay.
        RandomizeSong();
        yield return new WaitForSeconds(2);
        // The snakes calm down, then each one is angry only while its own note plays.
        foreach (var obj in IdleSnake)
        {
            obj.SetActive(true);
        }

        foreach (var obj in AngrySnake)
        {
            obj.SetActive(false);
        }

        foreach (var note in correctSong)
        {
            IdleSnake[int.Parse(note.ToString())].SetActive(false);
            AngrySnake[int.Parse(note.ToString())].SetActive(true);
            SoundManager.Play(NotesSounds[int.Parse(note.ToString())], _soundsVolume);
            yield return new WaitForSeconds(1.25f);
            IdleSnake[int.Parse(note.ToString())].SetActive(true);
            AngrySnake[int.Parse(note.ToString())].SetActive(false);
        }

        Singleton<CameraManager>.Instance.EnableMovement();
    }
}
