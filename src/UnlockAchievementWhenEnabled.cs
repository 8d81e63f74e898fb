/*
 * Unlocks the configured achievement each time this object becomes enabled.
 */
using UnityEngine;

public class UnlockAchievementWhenEnabled : MonoBehaviour
{
    [SerializeField] private Achievements.AchievementType m_achievementType;

    private void OnEnable()
    {
        Achievements.UnlockAchievement(m_achievementType);
    }
}
