/*
 * Clicking a non-empty option label opens the page number found in its text.
 */
using TMPro;
using UnityEngine;

public class MakeYourOwnAdventureOption : MonoBehaviour
{
    private void OnMouseDown()
    {
        if (GetComponent<TextMeshPro>().text.Trim() == "") {
            return;
        }
        // The page is the second word inside the brackets, so "Run [to 5]" yields 5.
        var pageNumber = System.Convert.ToInt32(GetComponent<TextMeshPro>().text.Split(new char[] { '[', ']' })[1].Split(new char[] { ' ' })[1]);
        MakeYourOwnAdventure.Instance.OptionSelected(pageNumber);
    }
}
