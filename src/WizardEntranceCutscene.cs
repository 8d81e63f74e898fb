/*
 * Execute swaps the first-entry object for the cutscene object. Once the first-entry object is
 * hidden, later calls return early.
 */
using UnityEngine;

public class WizardEntranceCutscene : MonoBehaviour
{
    [SerializeField] private GameObject _firstTimeEnterObj;
    [SerializeField] private GameObject _moveToCutsceneObj;

    public void Execute()
    {
        if (!_firstTimeEnterObj.activeInHierarchy)
        {
            return;
        }

        _firstTimeEnterObj.SetActive(false);
        _moveToCutsceneObj.SetActive(true);
    }
}
