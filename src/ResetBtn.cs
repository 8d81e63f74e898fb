/*
 * Resets saved progress after two clicks. The first click changes the label, resizes the collider
 * to 130 by 9 and sends an event. The second clears the saved state and loads the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResetBtn : MonoBehaviour
{
    private bool waitingForSecondClick = false;

    private void Start()
    {
        // Hidden when there is no saved state to reset.
        if (!StateSaver.StateAvailable)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnMouseDown()
    {
        if (waitingForSecondClick)
        {
            StateSaver.Reset();
            Analytics.SendEvent("Menu:Reset:SecondClick");
            SceneManager.LoadScene("Menu");
        }
        else
        {
            waitingForSecondClick = true;
            GetComponent<TextMesh>().text = "重置? 你确定吗?";
            GetComponent<BoxCollider2D>().size = new Vector2(130, 9);
            Analytics.SendEvent("Menu:Reset:FirstClick");
        }
    }
}
