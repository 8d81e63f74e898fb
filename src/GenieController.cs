/*
 * Shows a randomly picked entry of _messages on a text object and blanks it on request; _messages
 * needs at least one entry.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class GenieController : MonoBehaviour
{
    [SerializeField] private TextMeshPro _genieMessageText;
    [SerializeField] private string[] _messages;
    
    public void ShowGenieMessage()
    {
        _genieMessageText.text = _messages[Random.Range(0, _messages.Length)];
    }

    public void DeleteGenieMessage()
    {
        _genieMessageText.text = "";
    }
}
