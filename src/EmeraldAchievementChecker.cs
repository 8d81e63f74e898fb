/*
 * When Check is called, unlocks the achievement by activating it, but only if the condition object
 * is active at that moment.
 */
using UnityEngine;

public class EmeraldAchievementChecker : MonoBehaviour
{
    [SerializeField]
    private GameObject _activeCondition;
    [SerializeField]
    private GameObject _achievement;


    public void Check()
    {
        if (_activeCondition.activeInHierarchy)
            _achievement.SetActive(true);
    }
}
