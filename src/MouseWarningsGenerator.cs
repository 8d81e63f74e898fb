/*
 * Activates either the normal or the secret-room text object and shows a randomly chosen warning
 * line on it.
 */
using TMPro;
using UnityEngine;

public class MouseWarningsGenerator : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro _message;

    [SerializeField]
    private TextMeshPro _messageInSecretRoom;
    
    [SerializeField]
    private string[] _messages;

    public void Execute (bool isInSecret)
    {
        var message = isInSecret ? _messageInSecretRoom : _message;
        message.gameObject.SetActive(true);
        message.text = _messages[Random.Range (0, _messages.Length)];
    }
}
