/*
 * On click, passes the active scene name plus :GoToLoveScene to Analytics.SendEvent and loads the
 * Love scene.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToLoveScene : MonoBehaviour
{
    private void OnMouseDown()
    {
        PRISATORGameJUCall.GetInstance().logi("GoToLoveScene OnMouseDown");
        Analytics.SendEvent(SceneManager.GetActiveScene().name + ":GoToLoveScene");
        SceneManager.LoadScene("Love");
    }
}
