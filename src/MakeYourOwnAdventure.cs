/*
 * Shows pages of a choose-your-path book read from a text asset, filling in the body, the page
 * number and the option labels. StartBook opens page 1, and options jump to other pages.
 */
using TMPro;
using UnityEngine;

public class MakeYourOwnAdventure : Singleton<MakeYourOwnAdventure>
{
    [SerializeField]
    private TextMeshPro _text;

    [SerializeField]
    private TextMeshPro _pageNumber;

    [SerializeField]
    private TextMeshPro[] _options;

    [SerializeField]
    private TextAsset _textFile;

    public void StartBook() {
        showPage(1);
    }

    public void OptionSelected(int pageNumber) {
        showPage(pageNumber);
    }

    private void showPage(int page) {
        // Pages are split on the dollar-sign separator and numbered from 1, so page 3 is the third
        // non-empty chunk.
        var pageData = _textFile.text.Split(new string[] { "$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$" }, System.StringSplitOptions.RemoveEmptyEntries)[page - 1];
        // Within a page, the second chunk around the equals-sign separator is used, and '#' splits
        // it into the body and the '@'-separated options.
        var textAndOptions = pageData.Split(new string[]{ "========================================" }, System.StringSplitOptions.RemoveEmptyEntries)[1].Split(new char[]{ '#' });
        _text.text = textAndOptions[0];
        _pageNumber.text = page.ToString();

        foreach (var item in _options) {
            item.text = "";
        }

        if (textAndOptions.Length > 1) {
            int i = 0;
            foreach (var item in textAndOptions[1].Split(new char[] { '@' })) {
                _options[i].text = item;
                i++;
            }
        }
    }
}
