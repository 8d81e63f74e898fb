/*
 * Singleton back-to-menu button that saves state and loads the Menu scene when clicked or when
 * Escape is pressed. Each frame its sprite and collider follow the flag given to SetEnabled, and
 * both are hidden while the hourglass is showing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReturnToMenu : Singleton<ReturnToMenu>
{
    [SerializeField] private SpriteRenderer _spriteRenderer;
    [SerializeField] private Collider2D _collider;

    private bool selfEnabled = true;

    private void OnMouseDown()
    {
        GoToMenu();
    }

    private void Update()
    {
        var isWaiting = Singleton<CameraManager>.Instance.IsShowHourglass;
        var enable = selfEnabled && !isWaiting;
        
        _spriteRenderer.enabled = enable;
        _collider.enabled = enable;
        // In a popup room, Escape returns through BackButton instead of leaving. Elsewhere it
        // leaves only when the button is currently shown.
        if (!isWaiting && Input.GetKeyDown(KeyCode.Escape))
        {
            var activeRoom = Singleton<CameraManager>.Instance.ActiveRoom;

            if (activeRoom && activeRoom.IsPopup)
            {
                Singleton<BackButton>.Instance.ReturnRoom();
            }
            else if (enable)
            {
                GoToMenu();
            }
        }
    }

    public void SetEnabled(bool isEnabled)
    {
        selfEnabled = isEnabled;
    }

    private static void GoToMenu()
    {
        PRISATORGameJUCall.GetInstance().logi("ReturnToMenu GoToMenu");
        StateSaver.Save();
        SceneManager.LoadScene("Menu");
        Analytics.SendEvent("Game:BackToMenu");
    }
}
