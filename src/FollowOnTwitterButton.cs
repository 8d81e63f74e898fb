/*
 * Clicking the collider sends an analytics event named after the active scene plus ":Twitter" and
 * opens a Twitter page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FollowOnTwitterButton : MonoBehaviour
{
    private void OnMouseDown()
    {
        Analytics.SendEvent(SceneManager.GetActiveScene().name + ":Twitter");
        Application.OpenURL("https://twitter.com/ExampleGameStudio");
    }

}
