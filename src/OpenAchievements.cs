/*
 * Clicking logs, sends an analytics event prefixed with the active scene name and opens the
 * achievements UI.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpenAchievements : MonoBehaviour
{
    private void OnMouseDown()
    {
        PRISATORGameJUCall.GetInstance().logi("OpenAchievements OnMouseDown");
        Analytics.SendEvent(SceneManager.GetActiveScene().name + ":OpenAchievements");
        Achievements.ShowUi();
    }
}
