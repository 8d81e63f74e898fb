/*
 * Plays a dice roll against an enemy while camera movement is locked. All dice show child 0 for
 * two seconds. Then the player's dice land, then the enemy's, each half a second apart. The player
 * rolls sixes and the configured objects swap only when the luck object is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LuckGame : MonoBehaviour
{
    [SerializeField]
    private GameObject hasLuck;

    [SerializeField]
    private GameObject[] playerDice;

    [SerializeField]
    private GameObject[] enemyDice;

    [SerializeField]
    private GameObject[] toDisable;

    [SerializeField]
    private GameObject[] toEnable;

    private bool playing;

    public void RollTheDice()
    {
        // Ignores calls during a roll, or while the object is inactive and a coroutine could not
        // start.
        if (playing || !gameObject.activeInHierarchy) {
            return;
        }
        StartCoroutine(RollingDice());
    }

    private IEnumerator RollingDice() { 
        playing = true;
        CameraManager.Instance.DisableMovement(true);
        foreach (var dice in playerDice)
        {
            SetDice(dice, 0);
        }

        foreach (var dice in enemyDice)
        {
            SetDice(dice, 0);
        }
        yield return new WaitForSeconds(2.0f);
        foreach (var dice in playerDice)
        {
            // Integer Random.Range excludes 6, so without luck the player gets 1 to 5 against the
            // enemy's fixed 5.
            SetDice(dice, hasLuck.activeInHierarchy ? 6 : Random.Range(1, 6));
            yield return new WaitForSeconds(0.5f);
        }

        foreach (var dice in enemyDice)
        {
            SetDice(dice, 5);
            yield return new WaitForSeconds(0.5f);
        }
        CameraManager.Instance.EnableMovement();
        playing = false;
        if (hasLuck.activeInHierarchy)
        {
            foreach(var item in toDisable) {
                if (item != null) {
                    item.SetActive(false);
                }
            }
            foreach(var item in toEnable) {
                if (item != null) {
                    item.SetActive(true);
                }
            }
        }
    }

    private void SetDice(GameObject dice, int indexToEnable)
    {
        // Each die needs seven children, and only the child at the given index stays active.
        for(int i = 0; i < 7; i++)
        {
            dice.transform.GetChild(i).gameObject.SetActive(i == indexToEnable); 
        }
    }
}
