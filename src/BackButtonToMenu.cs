/*
 * Logs the press and loads the scene named "Menu" when clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackButtonToMenu : MonoBehaviour
{
    private void OnMouseDown()
    {
        PRISATORGameJUCall.GetInstance().logi("BackButtonToMenu OnMouseDown");
        SceneManager.LoadScene("Menu");
    }
}
