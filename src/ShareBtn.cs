/*
 * Shares an image with a message. On click it writes the sprite's texture as a PNG to persistent
 * storage. A coroutine then waits for the file before passing it to NativeShare and firing the
 * configured event.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ShareBtn : MonoBehaviour
{
    public Sprite SpriteToShare;

    public string ScreenshotName = "screenshot.png";

    [SerializeField]
    private string _message = "Check out Escape Lala 2! A Magical Point & Click Escape Game https://studio.example/games/escape-lala-2";

    [SerializeField]
    private UnityEvent call;

    void Start()
    {
        
    }

    private void OnMouseDown()
    {
        PRISATORGameJUCall.GetInstance().logi("ShareBtn OnMouseDown");
        Analytics.SendEvent(SceneManager.GetActiveScene().name + ":Share");
        ShareScreenshotWithText(_message);
    }

    public void ShareScreenshotWithText(string text)
    {
        string screenShotPath = Application.persistentDataPath + "/" + ScreenshotName;

        // Removes any earlier file with the same name before the new PNG is written.
        if (File.Exists(screenShotPath)) {
            File.Delete(screenShotPath);
        }

        File.WriteAllBytes(screenShotPath, SpriteToShare.texture.EncodeToPNG());

        StartCoroutine(delayedShare(screenShotPath, text));


    }

    IEnumerator delayedShare(string screenShotPath, string text)
    {
        // Polls every 0.05 seconds; the share and the event happen only once the file exists.
        while (!File.Exists(screenShotPath)) {
            yield return new WaitForSeconds(.05f);
        }

        NativeShare.Share(text, screenShotPath, "", "", "image/png", true, "");
        call.Invoke();
    }
}
