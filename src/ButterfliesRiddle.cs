/*
 * Listens for notes and solves the riddle when the most recent notes, played close enough
 * together, end with the answer. Solving switches the configured objects, plays an optional sound
 * and saves state.
 */
using UnityEngine;

public class ButterfliesRiddle : MonoBehaviour
{
    [SerializeField]
    private string answer;

    [SerializeField]
    private float maxTimeBetweenNotes;

    [SerializeField]
    private GameObject[] toDisable;

    [SerializeField]
    private GameObject[] toEnable;

    [SerializeField]
    private AudioClip sound;
    private float lastNoteTime;
    private string currentPattern = "";


    public void NotePlayed(string note)
    {
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        // A pause of maxTimeBetweenNotes or longer starts a fresh pattern, so the answer has to be
        // played as one quick run.
        if (Time.time - lastNoteTime >= maxTimeBetweenNotes)
        {
            currentPattern = "";
        }

        currentPattern += note;
        lastNoteTime = Time.time;

        // Only the end of the pattern is compared. With answer "ABC", the notes A, A, B, C make
        // "AABC", whose last three characters match.
        if (currentPattern.Length >= answer.Length && currentPattern.Substring(currentPattern.Length -answer.Length) == answer)
        {
            foreach (GameObject disable in toDisable)
            {
                if (disable != null)
                {
                    disable.SetActive(false);
                }
            }

            foreach (GameObject enable in toEnable)
            {
                if (enable != null)
                {
                    enable.SetActive(true);
                }
            }

            if (sound != null)
            {
                SoundManager.Play(sound);
            }

            StateSaver.Save();
        }
    }
}
