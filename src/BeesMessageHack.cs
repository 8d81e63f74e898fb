/*
 * Chooses the bees' text each time the object is enabled. The text depends on whether the
 * "understandable" object is active, and on an optional alternate condition.
 */
using TMPro;
using UnityEngine;

public class BeesMessageHack : MonoBehaviour
{
    [SerializeField]
    private GameObject _understandableObj;

    [Space]
    [SerializeField]
    private GameObject _alternateConditionObj;

    [SerializeField]
    private TextMeshPro messageText;

    [SerializeField]
    private string notUnderstandMessage = "BZZZZZZZZZ!";

    [SerializeField]
    private string understandMessage = "Flowers for honey!";

    [SerializeField]
    private string alt_notUnderstandMessage = "ALTERRR!";

    [SerializeField]
    private string alt_understandMessage = "Alternative!";

    private void OnEnable()
    {
        bool understands = _understandableObj.activeInHierarchy;

        messageText.text = understands ? understandMessage : notUnderstandMessage;

        // When an alternate object is assigned and inactive, the alternate pair replaces the
        // standard text. When none is assigned, the standard text stays.
        if (_alternateConditionObj != null && !_alternateConditionObj.activeInHierarchy)
        {
            messageText.text = understands ? alt_understandMessage : alt_notUnderstandMessage;
        }
    }
}
