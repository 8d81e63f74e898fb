/*
 * Sends a menu exit analytics event and quits the application, either when this object is clicked
 * or when Escape is pressed.
 */
using UnityEngine;

public class ExitBtn : MonoBehaviour
{
    private void OnMouseDown()
    {
        Analytics.SendEvent("Menu:Exit");
        
        PRISATORGameJUCall.GetInstance().logi("ExitBtn OnMouseDown");
        
        Application.Quit();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Analytics.SendEvent("Menu:Exit");
            Application.Quit();
        }
    }
}
