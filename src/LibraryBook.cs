/*
 * Clicking a book shows its name in red as an upper message.
 */
using UnityEngine;

public class LibraryBook : MonoBehaviour
{
    public string Name;

    private void OnMouseDown()
    {
        CameraManager.Instance.ShowUpperMessage("<color=red>" + Name + "</color>", 3.0f, 2.0f);
    }
}
