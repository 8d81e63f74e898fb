/*
 * Lets the player place gems from the item bar onto this stone: clicking while a listed gem item
 * is selected hides that item and shows its matching gem on the stone. Update checks the pairs
 * every frame. Once all stone gems are active, it plays the rainbow sound, shows the bridge and
 * deactivates this object, which stops further checks.
 */
using UnityEngine;

/// <summary>
/// The stone in the puzzle with the rainbow room
/// </summary>
public class RainbowStone : MonoBehaviour
{
    [System.Serializable]
    private class ItemStoneGemPair
    {
        public GameObject ItemGem;
        public GameObject StoneGem;
    }

    [SerializeField] private ItemStoneGemPair[] itemStoneGems;
    [SerializeField] private GameObject rainbowBridge;
    [SerializeField] private AudioClip _rainbowSound;

    private void OnMouseDown()
    {
        foreach (var itemStoneGem in itemStoneGems)
        {
            if (Singleton<Items>.Instance.Selected && Singleton<Items>.Instance.Selected.gameObject == itemStoneGem.ItemGem)
            {
                itemStoneGem.ItemGem.SetActive(false);
                itemStoneGem.StoneGem.SetActive(true);
            }
        }
    }

    private void Update()
    {
        // An empty pair list passes this loop at once, so the bridge would appear on the first
        // frame.
        foreach (var itemStoneGem in itemStoneGems)
        {
            if (!itemStoneGem.StoneGem.activeSelf)
            {
                return; // not everything is solved, just return
            }
        }

        SoundManager.Play(_rainbowSound, 1f);
        rainbowBridge.SetActive(true);
        gameObject.SetActive(false);
    }
}
