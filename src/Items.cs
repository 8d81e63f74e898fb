/*
 * The inventory, whose owned items are the active children of itemsContainer. Each frame
 * OrderChildren moves the active children to the front and lays them out on the grid sizes taken
 * from ItemsScrolling. It also spots newly active items, plays an effect on them and scrolls to
 * the last row. Selected holds the chosen item. LateUpdate clears it on any left click unless a
 * two-frame cooldown is running. The order of active items is saved as comma-separated names under
 * "ItemsOrder" and restored in Start.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Items : Singleton<Items>
{
    public Item Selected;

    [SerializeField]
    private GameObject selectionBackground;
    [SerializeField]
    private GameObject newItemEffect;
    [SerializeField]
    private TextMesh selectedItemText;
    /// <summary>
    /// A shared sprite object that each Item moves during its fly-in.
    /// </summary>
    public GameObject FlyingItem;
    [SerializeField]
    Transform itemsContainer;
    [SerializeField]
    GameObject map;

    public int ItemsCount { get; private set; }

    void Start()
    {
        _originalLocalPosition = transform.localPosition;
        if (UserData.HasKey("ItemsOrder"))
        {
            // Each saved name that is still found is moved to the next index. Missing names are
            // skipped without leaving a gap, so "A,X,B" with no child X puts A at 0 and B at 1.
            string[] order = UserData.GetString("ItemsOrder", "").Split(',');
            int i = 0;
            for (int j = 0; j < order.Length; j++)
            {
                Transform itemT = itemsContainer.Find(order[j]);
                if (itemT)
                {
                    itemT.SetSiblingIndex(i);
                    i++;
                }
            }
        }

        // Items already active at load are recorded as collected, so they get no new-item effect.
        foreach (Transform itemT in itemsContainer)
        {
            if (itemT.gameObject.activeSelf)
            {
                collectedObjects.Add(itemT.gameObject);
            }
        }

        StateSaver.PerformStateSave += PerformStateSave;
    }

    void OnDestroy()
    {
        StateSaver.PerformStateSave -= PerformStateSave;
    }

    /// <summary>
    /// The active items seen on the last pass. An item that is active but not in this list counts
    /// as new.
    /// </summary>
    List<GameObject> collectedObjects = new List<GameObject>();

    void Update()
    {
        if (Selected)
        {
            Debug.Log("this.Selected.Name=="+Selected.Name);
            selectedItemText.text = Selected.Name;
            // These checks apply on top of Item.Name. They match only when Name still returns one
            // of these English words, for example through an override.
            if (Selected.Name == "Thorns") { selectedItemText.text = "荆棘"; }
            if (Selected.Name == "Corkscrew") { selectedItemText.text = "螺丝锥"; }
            if (Selected.Name == "Triangular Part") { selectedItemText.text = "三角形零件"; }
            if (Selected.Name == "Feather") { selectedItemText.text = "羽毛笔"; }
            if (Selected.Name == "Heart Symbol") { selectedItemText.text = "心"; }
            if (Selected.Name == "Sapphire") { selectedItemText.text = "蓝宝石"; }
            if (Selected.Name == "Staff") { selectedItemText.text = "法杖"; }
            if (Selected.Name == "Understanding Spell") { selectedItemText.text = "理解法术"; }
            if (Selected.Name == "Cubic Pearl") { selectedItemText.text = "立方珍珠"; }
            if (Selected.Name == "Ink Bottle") { selectedItemText.text = "墨水瓶"; }
            if (Selected.Name == "Fetch Spell") { selectedItemText.text = "抓取法术"; }
            if (Selected.Name == "Aging Spell") { selectedItemText.text = "老化法术"; }
            if (Selected.Name == "Perfume") { selectedItemText.text = "香水"; }
            if (Selected.Name == "Dagger") { selectedItemText.text = "匕首"; }
        }
        else
        {
            selectedItemText.text = "";
        }
        OrderChildren();
    }

    public void OrderChildren()
    {
        int i = 0;
        bool newItem = false;
        // i is the next packed index. An active child found at j moves down to i. The children it
        // passes over are all inactive, so the scan can go on from j + 1 without missing any.
        for (int j = 0; j < itemsContainer.childCount; j++)
        {
            Transform itemT = itemsContainer.GetChild(j);
            if (itemT.gameObject.activeSelf)
            {
                if (j != i)
                {
                    itemT.SetSiblingIndex(i);
                }

                // Column is i % SlotsInRow and row is i / SlotsInRow. With 4 slots per row, i = 5
                // gives x = SlotsDeltaX and y = -SlotsDeltaY.
                float x = (i % Singleton<ItemsScrolling>.Instance.SlotsInRow) * Singleton<ItemsScrolling>.Instance.SlotsDeltaX;
                float y = (i / Singleton<ItemsScrolling>.Instance.SlotsInRow) * -Singleton<ItemsScrolling>.Instance.SlotsDeltaY;

                i++;

                itemT.transform.localPosition = new Vector3(x, y);

                if (!collectedObjects.Contains(itemT.gameObject))
                {
                    collectedObjects.Add(itemT.gameObject);
                    newItemEffect.transform.localPosition = itemT.localPosition;

                    // For an item still flying in, the effect waits AppearTime so it appears when
                    // the flight lands.
                    if (itemT.GetComponent<Item>().IsObtained)
                    {
                        DG.Tweening.DOTween.Sequence().AppendInterval(Item.AppearTime).AppendCallback(() => newItemEffect.SetActive(true));
                    }
                    else
                    {
                        newItemEffect.SetActive(true);
                    }

                    newItem = true;
                }
            }
            else
            {
                // Removing an inactive item here means it counts as new again if it is
                // reactivated.
                if (collectedObjects.Contains(itemT.gameObject))
                {
                    collectedObjects.Remove(itemT.gameObject);
                }
            }
        }
        // ItemsScrolling reads this count to work out how many rows are needed.
        ItemsCount = i;

        if (newItem)
        {
            Singleton<ItemsScrolling>.Instance.ScrollToLastRow();
        }
    }

    void LateUpdate()
    {
        if (Selected)
        {
            selectionBackground.SetActive(true);
            selectionBackground.transform.position = Selected.transform.position;
        }
        else
        {
            selectionBackground.SetActive(false);
        }
        // Any left click clears the selection unless the cooldown is running. SetSelected and the
        // arrows start the cooldown, so the click that made a choice does not undo it in the same
        // frame.
        if (Input.GetMouseButtonDown(0) && !isOnCooldown)
        {
            Selected = null;
        }

    }

    public void SetSelected(Item item)
    {
        Selected = item;
        DoCooldown();
    }

    public void DoCooldown()
    {
        StartCoroutine(Cooldown());
    }

    /// <summary>
    /// Holds the flag for two frames.
    /// </summary>
    IEnumerator Cooldown()
    {
        isOnCooldown = true;
        yield return null;
        yield return null;
        isOnCooldown = false;

    }

    bool isOnCooldown;
    Vector3 _originalLocalPosition;

    public void Hide()
    {
        // Deactivating the parent fires OnDisable on active items, and the flag keeps them from
        // playing their sounds.
        Item.DisableEffects = true;
        gameObject.SetActive(false);
        Item.DisableEffects = false;
        // Deactivation stops a running cooldown before it clears its flag.
        isOnCooldown = false;
        map.SetActive(false);
        selectedItemText.gameObject.SetActive(false);
    }

    public void Show()
    {
        Item.DisableEffects = true;
        gameObject.SetActive(true);
        Item.DisableEffects = false;
        map.SetActive(true);
        selectedItemText.gameObject.SetActive(true);
    }

    void PerformStateSave()
    {
        // Only active items are written. Inactive ones are left out and stay after the restored
        // items at the next load.
        string order = "";
        for (int j = 0; j < itemsContainer.childCount; j++)
        {
            Transform itemT = itemsContainer.GetChild(j);
            if (itemT.gameObject.activeSelf)
            {
                order += itemT.name + ",";
            }
        }
        order = order.TrimEnd(',');
        UserData.SetString("ItemsOrder", order);
    }
}
