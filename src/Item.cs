/*
 * An inventory item, owned while its GameObject is active. Enabling it plays a sound. If
 * JustObtainedFrom is set, it also flies the shared FlyingItem sprite from that object into the
 * item's slot, hiding the item until the flight lands. Clicking toggles selection, or mixes the
 * item with the selected one when one of its Mix entries matches. Name turns the object's name
 * into a display name. The static DisableEffects flag lets Items show or hide the whole inventory
 * without sounds or animations.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Item : MonoBehaviour
{
    /// <summary>
    /// Items.Hide and Items.Show set this only for the length of their SetActive call, so child
    /// enable and disable handlers stay silent.
    /// </summary>
    public static bool DisableEffects;
    /// <summary>
    /// When this is non-null at enable time, the item counts as just obtained and flies in from
    /// this object's position.
    /// </summary>
    public static GameObject JustObtainedFrom;
    /// <summary>
    /// Flight length in seconds. Items also waits this long before showing its new-item effect.
    /// </summary>
    public const float AppearTime = 0.5f;

    [SerializeField]
    private Mix[] mixes;
    [SerializeField]
    private AudioClip enableSound;
    [SerializeField]
    private AudioClip arrivedToInventorySound;
    [SerializeField]
    private AudioClip disableSound;
    [SerializeField]
    private string overridenName;

    BoxCollider2D boxCollider;

    /// <summary>
    /// Set only in OnEnable and never cleared in this class.
    /// </summary>
    bool justObtained;
    public bool IsObtained => justObtained;

    [System.Serializable]
    public struct Mix
    {
        public GameObject MixWith;
        public GameObject MixResult;
    }

    void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
    }

    void OnEnable()
    {
        if (!DisableEffects)
        {
            SoundManager.Play(enableSound, 1);

            if (JustObtainedFrom != null)
            {
                justObtained = true;
                // Reorders first so the item's localPosition is already its final slot when the
                // destination is computed below.
                GetComponentInParent<Items>().OrderChildren();
                Singleton<Items>.Instance.FlyingItem.transform.position = JustObtainedFrom.transform.position;
                Singleton<Items>.Instance.FlyingItem.GetComponent<SpriteRenderer>().sprite = GetComponent<SpriteRenderer>().sprite;
                Singleton<Items>.Instance.FlyingItem.transform.localScale = Vector3.one;
                Singleton<Items>.Instance.FlyingItem.SetActive(true);
                // Uses the slot's x but a y of 0 in the parent's space.
                Vector3 destination = transform.parent.TransformPoint(new Vector3(transform.localPosition.x, 0));
                // The first callback hides the item's own renderers. The move and shrink join that
                // callback, so both start at once and run for AppearTime. The final callback plays
                // the arrival sound, hides the flyer and shows the item again.
                DOTween.Sequence()
                    .AppendCallback(() => { foreach (var spriteRenderer in GetComponentsInChildren<SpriteRenderer>()) spriteRenderer.enabled = false; })
                    .Join(Singleton<Items>.Instance.FlyingItem.transform.DOMove(destination, Item.AppearTime).SetEase(Ease.InQuad))
                    .Join(Singleton<Items>.Instance.FlyingItem.transform.DOScale(Vector3.zero, Item.AppearTime).SetEase(Ease.InQuint))
                    .AppendCallback(() =>
                    {
                        SoundManager.Play(arrivedToInventorySound, 1);
                        Singleton<Items>.Instance.FlyingItem.SetActive(false);
                        foreach (var spriteRenderer in GetComponentsInChildren<SpriteRenderer>()) spriteRenderer.enabled = true;
                    });
            }
        }
    }

    void OnDisable()
    {
        if (!DisableEffects)
        {
            SoundManager.Play(disableSound, 1);
        }
    }

    void Update()
    {
        // The collider is on only while the item's row is the one in view, so items in rows
        // scrolled out of sight take no clicks.
        boxCollider.enabled = Singleton<ItemsScrolling>.Instance.IsItemClickable(this);
    }

    void OnMouseDown()
    {
        if (!Singleton<ItemsScrolling>.Instance.IsItemClickable(this))
        {
            return;
        }
        // Clicking the item that is already selected deselects it.
        if (Singleton<Items>.Instance.Selected != null && (Singleton<Items>.Instance.Selected.gameObject == gameObject))
        {
            Singleton<Items>.Instance.SetSelected(null);
        }
        else
        {
            bool didMix = false;
            // Only this item's own mix list is searched, with the selected item as the partner.
            // The first match wins: both inputs are deactivated and the result is activated.
            foreach (var mix in mixes)
            {
                if (mix.MixWith != null && Singleton<Items>.Instance.Selected != null && (Singleton<Items>.Instance.Selected.gameObject == mix.MixWith))
                {
                    gameObject.SetActive(false);
                    mix.MixWith.SetActive(false);
                    mix.MixResult.SetActive(true);
                    didMix = true;
                    break;
                }
            }

            if (!didMix)
            {
                // With no mix, the click replaces the selection with this item and starts the
                // cooldown.
                Singleton<Items>.Instance.SetSelected(this);
            }
        }
    }

    public string Name
    {
        get
        {
            if (string.IsNullOrEmpty(overridenName))
            {
                // Strips the last four characters, the length of "Item", so "DaggerItem" becomes
                // "Dagger". A name shorter than four characters makes Remove throw.
                string name = gameObject.name.Remove(gameObject.name.Length - "Item".Length);
                // Each if runs in turn. Once one replaces name, the later English keys no longer
                // match it. Names that are not listed are returned unchanged.
                if (name == "Thorns") { name = "荆棘"; }
                if (name == "Corkscrew") { name = "螺丝锥"; }
                if (name == "Triangular Part") { name = "三角形零件"; }
                if (name == "Feather") { name = "羽毛笔"; }
                if (name == "Heart Symbol") { name = "心"; }
                if (name == "Sapphire") { name = "蓝宝石"; }
                if (name == "Staff") { name = "法杖"; }
                if (name == "Understanding Spell") { name = "学习法术"; }
                if (name == "Cubic Pearl") { name = "立方珍珠"; }
                if (name == "Ink Bottle") { name = "墨水瓶"; }
                if (name == "Fetch Spell") { name = "抓取法术"; }
                if (name == "Aging Spell") { name = "老化法术"; }
                if (name == "Perfume") { name = "香水"; }
                if (name == "Dagger") { name = "匕首"; }
                if (name == "Gold Key") { name = "金钥匙"; }
                if (name == "Offering Vessel with Stench") { name = "恶臭的容器"; }
                if (name == "Broken Golden Lock") { name = "破碎的金色锁"; }
                if (name == "Copper Coin") { name = "铜币"; }
                if (name == "Painting Piec") { name = "绘画工具"; }
                if (name == "Ever Warm Stone") { name = "有余温的石头"; }
                if (name == "Watcher Plant Eye") { name = "植物之眼"; }
                if (name == "UsedEffigy") { name = "用过的画像"; }
                if (name == "Another Strange Part") { name = "另一个奇怪的零件"; }
                if (name == "Strange Part") { name = "奇怪的零件"; }
                if (name == "Light Diamond") { name = "发光的钻石"; }
                if (name == "Metal Eating Worm") { name = "吃金属的蠕虫"; }
                if (name == "Send to the Underworld Spell") { name = "传送到地下世界的咒语"; }
                if (name == "Scribbled Paper") { name = "乱涂的纸"; }
                if (name == "Ring of Underwater Breathing") { name = "水下呼吸环"; }
                if (name == "Butterfly Brooch") { name = "蝴蝶胸针"; }
                if (name == "Empty Offering Vessel") { name = "空的容器"; }
                if (name == "Brass Key") { name = "铜钥匙"; }
                if (name == "Locked Winged Chest") { name = "上锁的长翅膀的箱子"; }
                if (name == "Effigy") { name = "雕像"; }
                if (name == "Offering Vessel with Water") { name = "盛水容器"; }
                if (name == "Flame Spell") { name = "火焰法术"; }
                if (name == "CubeActivatorPH") { name = "立方体激活剂"; }
                if (name == "Chest") { name = "箱子"; }
                if (name == "Unicorn on a Stick") { name = "木棒上的独角仙"; }
                if (name == "Perfume") { name = "香水"; }
                if (name == "Power Gem2") { name = "力量宝石2"; }
                if (name == "Winged Key") { name = "有翅膀的钥匙"; }
                if (name == "Offering Vessel with Dirt") { name = "盛土容器"; }
                if (name == "Power Gem") { name = "力量宝石"; }
                if (name == "Blank Paper") { name = "白纸"; }
                if (name == "Flying") { name = "飞行"; }
                if (name == "Iron Pickaxe") { name = "铁镐"; }
                if (name == "Honey") { name = "蜂蜜"; }
                if (name == "Crown") { name = "皇冠"; }
                if (name == "Offering Vessel with Lava") { name = "熔岩容器"; }
                if (name == "Shovel") { name = "铁铲"; }
                if (name == "Power Gem4") { name = "力量宝石4"; }
                if (name == "True Seeing Charm") { name = "视觉魔法"; }
                if (name == "Gold Pickaxe") { name = "金镐"; }
                if (name == "Cork") { name = "软木塞"; }
                if (name == "Orange Cube") { name = "橙色立方体"; }
                if (name == "Uncharged Power Gem") { name = "不带电的力量宝石"; }
                if (name == "Understanding Spell") { name = "学习法术"; }
                if (name == "Empty Ink Bottle") { name = "空墨水瓶"; }
                if (name == "Iron Key") { name = "铁钥匙"; }
                if (name == "Power Gem3") { name = "力量宝石3"; }
                if (name == "Silver Pickaxe") { name = "银镐"; }
                if (name == "Dancing Plant") { name = "跳舞草"; }
                if (name == "Ship In A Bottle") { name = "瓶中船"; }
                if (name == "Bones") { name = "骨头"; }
                if (name == "Brick") { name = "砖块"; }
                if (name == "Luck Spell") { name = "幸运魔法"; }
                if (name == "Power Gem6") { name = "力量宝石6"; }
                if (name == "Power Gem5") { name = "力量宝石5"; }
                if (name == "Offering Vessel with Void") { name = "真空容器"; }
                return name;
            }
            else
            {
                // A non-empty override is returned as is, with no suffix removal or lookup.
                return overridenName;
            }
        }
    }
}
