/*
 * Sends an analytics event named after the active scene, then opens an external web page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckNextGame : MonoBehaviour
{
    private void OnMouseDown()
    {
        Analytics.SendEvent(SceneManager.GetActiveScene().name +":CheckNextGame");
        Application.OpenURL("https://studio.example/escape-lala-3/");
    }
}
