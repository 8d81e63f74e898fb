/*
 * Shows the share of locations visited, counting a location as visited when its not-visited mark
 * is inactive.
 */
using TMPro;
using System.Collections.Generic;
using UnityEngine;

public class VisitedPercentsUpdate : MonoBehaviour
{
    [SerializeField] private List<GameObject> _notVisitedMarks;
    [SerializeField] private TextMeshPro _percentsText;

    public void UpdatePercents()
    {
        int visitedLocationsCount = 0;
        foreach (GameObject notVisitedMark in _notVisitedMarks)
        {
            if (!notVisitedMark.activeInHierarchy)
            {
                visitedLocationsCount++;
            }
        }

        // Four extra locations count as visited on both sides. For example, 3 of 6 hidden gives
        // 7/10, which is 70%, and an empty list gives 100%.
        _percentsText.text = ((int)((float)(visitedLocationsCount + 4) / (_notVisitedMarks.Count + 4) * 100)) + "%";
    }
}
