/*
 * Clicking writes a log line and sends an analytics event named after the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicCreditBtn : MonoBehaviour
{
    private void OnMouseDown()
    {
        PRISATORGameJUCall.GetInstance().logi("MusicCreditBtn OnMouseDown");
        Analytics.SendEvent(SceneManager.GetActiveScene().name + ":MusicCredit");
    }
}
