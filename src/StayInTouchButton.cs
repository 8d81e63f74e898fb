/*
 * Clicking the object logs an analytics event named after the scene, then opens an external web
 * page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StayInTouchButton : MonoBehaviour
{
    private void OnMouseDown()
    {
        Analytics.SendEvent(SceneManager.GetActiveScene().name + ":StayInTouch");
        Application.OpenURL("https://studio.example/");
    }
}
