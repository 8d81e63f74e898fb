/*
 * Clicking the object's collider sends an analytics event named after the active scene plus
 * ":Facebook" and opens a Facebook page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FollowOnFacebook : MonoBehaviour
{
    void OnMouseDown()
    {
        Analytics.SendEvent(SceneManager.GetActiveScene().name + ":Facebook");
        Application.OpenURL("https://www.facebook.com/ExampleGameStudio");
    }
}
