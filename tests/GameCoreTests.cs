/*
 * Covers the game's core systems: camera room moves, popup rooms with a back stack, click
 * conditions and item use, the inventory with mixing and scrolling, saved state and hint coins.
 * Build creates one full scene and stores its key objects in fields, and the extra callback lets a
 * test add objects before the scene starts. A relaunch is simulated with World.Restart followed by
 * Build again, while UserData keeps saved values across it. Several tests compare camera positions
 * against each room's position plus the camera's starting offset of (-0.1, 0.1).
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameCoreTests : GameTest
{
    /// <summary>
    /// Filled by Build and replaced on every rebuild after a restart.
    /// </summary>
    GameObject cam, hall, garden, popup, inventory, container, up, down, dagger;

    static Room R(GameObject go) => go.GetComponent<Room>();
    static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// Creates a named child with a TextMesh, used for labels the tests read back.
    /// </summary>
    static TextMesh Text(string name, GameObject parent) => Obj(name, parent, typeof(TextMesh)).GetComponent<TextMesh>();

    /// <summary>
    /// The Game scene: rooms Hall, Garden and Popup (a popup hiding the inventory) under "Rooms"; in
    /// Hall a chest giving DaggerItem, a door to Popup, a hint coin and a door to Garden; in Garden
    /// an instant door back; the camera with its buttons, inventory and arrows; hints and saver.
    /// </summary>
    void Build(Action extra = null) => Scene(() =>
    {
        var rooms = Obj("Rooms");
        hall = MakeRoom("Hall", rooms, 0, 0);
        garden = MakeRoom("Garden", rooms, 20, 0);
        popup = MakeRoom("Popup", rooms, 0, 20);
        // The popup both behaves as a popup and hides items, which is why the inventory goes
        // inactive while it is the active room.
        R(popup).IsPopup = R(popup).HideItems = true;
        cam = Obj("Camera", null, typeof(Camera));
        // This starting offset is expected to be kept after every room move, so positions are
        // checked as room + (-0.1, 0.1).
        cam.transform.position = new Vector3(-0.1f, 0.1f);
        Add<CameraManager>(cam, ("MoveSpeed", 20f), ("InitialRoom", R(hall)),
            ("_bookUnlockedText", Obj("Upper", cam, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()));
        // Back and menu buttons need their renderer and collider wired so that Shows can read
        // whether each is visible.
        Shown<BackButton>(Button("Back", 7, 4));
        Shown<ReturnToMenu>(Button("Menu", -7, 4));
        Add<HintButton>(Button("Hint", 7, -4));
        inventory = Obj("Inventory", cam);
        inventory.transform.localPosition = new Vector3(-6, -2);
        var scroll = Obj("Scroll", inventory);
        container = Obj("Container", scroll);
        up = Arrow("Up", -1);
        down = Arrow("Down", 1);
        // Slots are 1.5 apart in both directions, 4 per row. For example, the second item's local
        // x is 1.5.
        Add<ItemsScrolling>(scroll, ("SlotsDeltaX", 1.5f), ("SlotsDeltaY", 1.5f), ("SlotsInRow", 4), ("_upArrow", up), ("_downArrow", down));
        var flying = Obj("Flying", cam, typeof(SpriteRenderer));
        var effect = Obj("NewItem", inventory);
        // The flying item and the new-item effect start hidden and appear only while an item is
        // picked up.
        flying.SetActive(false);
        effect.SetActive(false);
        Add<Items>(inventory, ("selectionBackground", Obj("Selection", inventory)), ("newItemEffect", effect),
            ("selectedItemText", Text("ItemName", cam)), ("FlyingItem", flying), ("itemsContainer", container.transform), ("map", Obj("Map", cam)));
        // The dagger stays inactive until the chest hands it out.
        dagger = MakeItem("DaggerItem");
        var chest = Door("Chest", hall, -4, ("toEnable", new[] { dagger }));
        // Set after Door returns, because the chest must name its own object as the thing to
        // disable.
        World.Set(chest, "toDisable", new[] { chest.gameObject });
        // Instant doors switch rooms on the click frame, whereas ToGarden tweens the camera.
        Door("ToPopup", hall, -1, ("targetRoom", R(popup)), ("instant", true));
        Door("Coin", hall, 2, ("isRevealingCoin", true));
        Door("ToGarden", hall, 5, ("targetRoom", R(garden)));
        Door("ToHall", garden, -5, ("targetRoom", R(hall)), ("instant", true));
        var sparkle = World.MakePrefab(() => Obj("Sparkle"));
        // Registered as a resource named CoinPrize; spawned coins appear as "CoinPrize(Clone)".
        World.AddResource("CoinPrize", World.MakePrefab(() =>
        {
            var coin = Obj("CoinPrize", null, typeof(SpriteRenderer));
            var frames = Add<FramesAnimator>(coin, ("framesAnimation", new FramesAnimation { frames = new[] { new Sprite(), new Sprite() }, FPS = 10 }));
            frames.enabled = false;
            Add<CoinPrize>(coin, ("framesAnimator", frames), ("SparklePrefab", sparkle));
            return coin;
        }));
        var hints = Obj("Hints");
        // There are 12 coins in total.
        Add<HintsSystem>(hints, ("availableCoinsTxt", Text("Available", hints)), ("foundCoinsTxt", Text("Found", hints)),
            ("buyHintTxt", Text("BuyText", hints)), ("buyHintBtn", Obj("Buy", hints)), ("totalCoinsInGame", 12),
            ("_achievement10Coins", Obj("Coins10", hints)));
        // The 10-coin achievement starts hidden; J19 expects it to appear.
        Find("Coins10").SetActive(false);
        // Saver carries both state saving and sound, and J15 reads played clips from this object's
        // AudioSource.
        Obj("Saver", null, typeof(StateSaver), typeof(SoundManager));
        // Runs last, inside the scene callback, so extra objects can use the fields set above.
        extra?.Invoke();
    });

    static GameObject MakeRoom(string name, GameObject parent, float x, float y)
    {
        // The AudioSource plays the room's music, and tests check isPlaying to see which room is
        // active.
        var room = Obj(name, parent, typeof(AudioSource));
        room.transform.position = new Vector3(x, y);
        Add<Room>(room, ("music", Add<RoomMusic>(room)));
        return room;
    }

    GameObject Button(string name, float x, float y)
    {
        // Placed at the origin, parented to the camera, then moved in local space so the button
        // follows the camera.
        var go = Clickable(name, Vector3.zero, cam, 1);
        go.transform.localPosition = new Vector3(x, y);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    GameObject Arrow(string name, int direction)
    {
        // Up (-1) sits at local y = -1 and Down (+1) at y = -3.
        var go = Button(name, 0, -2 - direction);
        Add<InventoryArrow>(go, ("_spriteRenderer", go.GetComponent<SpriteRenderer>()), ("Direction", direction));
        return go;
    }

    static T Shown<T>(GameObject go) where T : Component =>
        Add<T>(go, ("_spriteRenderer", go.GetComponent<SpriteRenderer>()), ("_collider", go.GetComponent<BoxCollider2D>()));

    static OnClick Door(string name, GameObject room, float x, params (string, object)[] fields) =>
        Add<OnClick>(Clickable(name, room.transform.position + new Vector3(x, 2), room, 2), fields);

    GameObject MakeItem(string name, bool active = false, params Item.Mix[] mixes)
    {
        var go = Clickable(name, Vector3.zero, container, 1);
        go.AddComponent<SpriteRenderer>();
        Add<Item>(go, ("mixes", mixes));
        // Items are inactive unless active is passed, so a test can have code under test reveal
        // them later.
        go.SetActive(active);
        return go;
    }

    static bool Shows(string button) => Find(button).GetComponent<SpriteRenderer>().enabled;

    [Fact]
    public void J13_DoorTweensCameraToRoomAndActivatesIt()
    {
        int entered = 0, left = 0;
        GameObject mark = null, oldMark = null, unvisited = null, red = null, lamp = null, bird = null;
        Build(() =>
        {
            var marks = Obj("Marks");
            mark = Obj("GardenMark", marks);
            oldMark = Obj("HallMark", marks);
            unvisited = Obj("Unvisited");
            red = Obj("RedDoor");
            lamp = Obj("Lamp");
            bird = Obj("Bird");
            red.SetActive(false);
            bird.SetActive(false);
            Add<Room>(garden, ("playerLocationOnMap", mark), ("roomUnvisitedIndicator", unvisited), ("redDoorIconToActivate", red),
                ("toDisable", new[] { lamp }), ("toEnable", new[] { bird }));
            R(garden).OnActivated.AddListener(() => entered++);
            R(hall).OnDisactivated.AddListener(() => left++);
        });
        // The first frame starts the hall's music.
        World.Step();
        Assert.True(hall.GetComponent<AudioSource>().isPlaying);
        World.Click(Find("ToGarden"));
        // Movement is locked while the camera tweens.
        Assert.False(CameraManager.Instance.IsMovementEnabled);
        World.StepSeconds(0.5f);
        // Half a second in, the camera is between the rooms and the garden has not yet been
        // entered.
        Assert.InRange(cam.transform.position.x, 2f, 18f);
        Assert.Equal(0, entered);
        World.StepSeconds(1.6f);
        // After arrival the camera sits exactly on the garden plus the offset. Each room event has
        // fired once, the markers are toggled, and the room is logged to analytics.
        Assert.True(cam.transform.position == garden.transform.position + new Vector3(-0.1f, 0.1f));
        Assert.True(CameraManager.Instance.IsMovementEnabled);
        Assert.Same(R(garden), CameraManager.Instance.ActiveRoom);
        Assert.True(garden.GetComponent<AudioSource>().isPlaying);
        Assert.False(hall.GetComponent<AudioSource>().isPlaying);
        Assert.True(mark.activeSelf && !oldMark.activeSelf && !unvisited.activeSelf && red.activeSelf && !lamp.activeSelf && bird.activeSelf);
        Assert.Equal((1, 1), (entered, left));
        Assert.Contains("design:Game:Room:Garden", GameAnalyticsSDK.GameAnalytics.Events);
        // Garden is not a popup, so Menu is shown and Back is hidden.
        Assert.True(Shows("Menu") && !Shows("Back"));
        // The instant door lands on the hall in the same frame as the click.
        World.Click(Find("ToHall"));
        Assert.True(cam.transform.position == hall.transform.position + new Vector3(-0.1f, 0.1f));
        Assert.Same(R(hall), CameraManager.Instance.ActiveRoom);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J14_PopupPushesRoomAndBackOrEscapeReturns()
    {
        // Gives ReturnToMenu a Menu scene to load.
        World.RegisterScene("Menu", () => Obj("MenuRoot"));
        Action inner = () =>
        {
            // A second popup, reachable only from inside the first, so the back stack gets two
            // entries. It is reused on rebuild.
            var room = MakeRoom("Inner", popup.transform.parent.gameObject, 20, 20);
            R(room).IsPopup = true;
            Door("ToInner", popup, 1, ("targetRoom", R(room)), ("instant", true));
        };
        Build(inner);
        World.Step();
        World.Click(Find("ToPopup"));
        Assert.Same(R(popup), CameraManager.Instance.ActiveRoom);
        Assert.True(Shows("Back") && !Shows("Menu"));
        Assert.False(inventory.activeSelf);
        World.Click(Find("Back"));
        Assert.Same(R(hall), CameraManager.Instance.ActiveRoom);
        Assert.True(inventory.activeSelf);
        World.Click(Find("ToPopup"));
        // Escape behaves like Back, returning from the popup while staying in the Game scene.
        World.PressKey(KeyCode.Escape);
        World.Step(2);
        Assert.Same(R(hall), CameraManager.Instance.ActiveRoom);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // Escape in a non-popup room leaves for Menu and clears the saved stack to an empty
        // string; the "none" default separates an empty value from a missing key.
        World.PressKey(KeyCode.Escape);
        World.Step();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Contains("design:Game:BackToMenu", GameAnalyticsSDK.GameAnalytics.Events);
        Assert.Equal("", UserData.GetString("SaveSate-BackButton-ReturnToRoomsStack", "none"));
        World.LoadScene("Game");
        World.Step();
        World.Click(Find("ToPopup"));
        World.Click(Find("ToInner"));
        // The stack holds the rooms to return to, each followed by a semicolon.
        Assert.Equal("Hall;Popup;", UserData.GetString("SaveSate-BackButton-ReturnToRoomsStack"));
        // After relaunch the inner popup is active again, and two Back clicks walk the restored
        // stack down to the hall and empty it.
        World.Restart(GameAssembly);
        Build(inner);
        World.Step();
        Assert.Same(Find("Inner").GetComponent<Room>(), CameraManager.Instance.ActiveRoom);
        World.Click(Find("Back"));
        Assert.Same(R(popup), CameraManager.Instance.ActiveRoom);
        World.Click(Find("Back"));
        Assert.Same(R(hall), CameraManager.Instance.ActiveRoom);
        Assert.Equal("", UserData.GetString("SaveSate-BackButton-ReturnToRoomsStack"));
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J15_ClickNeedsConditionsAndRightItemThenActs()
    {
        GameObject key = null, rope = null, guard = null, gate = null, open = null, r1 = null, r2 = null;
        var clip = new AudioClip();
        var calls = 0;
        Build(() =>
        {
            key = MakeItem("KeyItem", true);
            rope = MakeItem("RopeItem", true);
            guard = Obj("Guard", hall);
            gate = Obj("Gate", hall);
            open = Obj("Open", hall);
            r1 = Obj("R1", hall);
            r2 = Obj("R2", hall);
            foreach (var o in new[] { open, r1, r2 }) o.SetActive(false);
            // The lever needs the key selected, the guard inactive and the gate active; it
            // consumes the key.
            var lever = Door("Lever", hall, 8, ("withItems", new[] { key.GetComponent<Item>() }), ("consumeUsedItem", true),
                ("notActiveObjectCondition", guard), ("activeObjectCondition", gate), ("toDisable", new[] { gate }),
                ("toEnable", new[] { open }), ("toEnableRandomly", new[] { r1, r2 }), ("sound", clip));
            World.Get<UnityEngine.Events.UnityEvent>(lever, "call").AddListener(() => calls++);
        });
        World.Step();
        var lever = Find("Lever");
        // The wrong item and the guard being active each block the lever, so the gate remains and
        // the key is kept.
        World.Click(rope);
        World.Click(lever);
        World.Click(key);
        World.Click(lever);
        Assert.True(gate.activeSelf && key.activeSelf && !open.activeSelf);
        guard.SetActive(false);
        World.Click(key);
        // Now every condition holds: the gate goes, the key is consumed, and Open is shown while
        // the rope stays.
        World.Click(lever);
        Assert.False(gate.activeSelf || key.activeSelf);
        Assert.True(open.activeSelf && rope.activeSelf);
        // Exactly one of the random targets is enabled.
        Assert.Equal(1, new[] { r1, r2 }.Count(r => r.activeSelf));
        Assert.Equal(1, calls);
        // The click sound is played at volume 1 through the Saver.
        Assert.Contains((clip, 1f), Find("Saver").GetComponent<AudioSource>().Played);
        Assert.Contains("design:Game:Click:Hall-Lever-with-KeyItem", GameAnalyticsSDK.GameAnalytics.Events);
        // Gate's inactive state is saved as 0; the default of 1 would reveal a missing save.
        Assert.Equal(0, UserData.GetInt("SaveState:Rooms:Hall:Gate", 1));
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J16_PickSelectDeselectAndMixItems()
    {
        GameObject cup = null, water = null, full = null;
        Build(() =>
        {
            cup = MakeItem("CupItem", true);
            full = MakeItem("FullCupItem");
            water = MakeItem("WaterItem", true, new Item.Mix { MixWith = cup, MixResult = full });
        });
        World.Step();
        var label = Find("ItemName").GetComponent<TextMesh>();
        World.Click(Find("Chest"));
        // The chest is destroyed (Unity's == null) while the dagger is shown flying in.
        Assert.True(Items.Instance.FlyingItem.activeSelf && dagger.activeSelf);
        Assert.True(Find("Chest") == null);
        // After 0.6 s the flight is over and the new-item effect sits on the dagger's slot.
        World.StepSeconds(0.6f);
        Assert.False(Items.Instance.FlyingItem.activeSelf);
        Assert.True(Find("NewItem").transform.localPosition == dagger.transform.localPosition);
        World.Click(dagger);
        // Selecting shows the item's name text, and clicking it again clears the label.
        Assert.Equal("匕首", label.text);
        World.Click(dagger);
        Assert.Equal("", label.text);
        World.Click(dagger);
        // A click on an empty spot clears the selection.
        World.PointAt(new Vector3(0, -4.5f));
        World.PressMouse();
        World.Step();
        World.ReleaseMouse();
        World.Step();
        Assert.True(Items.Instance.Selected == null);
        Assert.Equal("", label.text);
        World.Click(cup);
        // Water lists a mix with the cup, so both are consumed and the full cup appears.
        World.Click(water);
        Assert.False(cup.activeSelf || water.activeSelf);
        Assert.True(full.activeSelf);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J17_NewRowScrollsToEndAndArrowsScrollBack()
    {
        Build(() =>
        {
            // Twelve gems fill three rows of four; the dagger from the chest becomes the 13th
            // item, starting row four.
            for (var i = 0; i < 12; i++) MakeItem("Gem" + i + "Item", true);
            Add<ItemsScrolling>(container.transform.parent.gameObject, ("SlotsDeltaY", 0.9f));
        });
        World.Step(2);
        var gem = Find("Gem8Item");
        var scroll = container.transform.parent;
        World.Click(Find("Chest"));
        World.StepSeconds(0.6f);
        // The view scrolls to the new row: 3 rows at 0.9 spacing gives 2.7. Only the visible row's
        // colliders are enabled, so the dagger is clickable and Gem8 is not.
        Assert.Equal(2.7f, scroll.localPosition.y, 3);
        Assert.True(up.activeSelf && !down.activeSelf);
        Assert.True(dagger.GetComponent<BoxCollider2D>().enabled);
        Assert.False(gem.GetComponent<BoxCollider2D>().enabled);
        // Up moves back one row to 1.8, which makes Gem8 clickable and disables the dagger.
        World.Click(up);
        World.StepSeconds(0.3f);
        Assert.Equal(1.8f, scroll.localPosition.y, 3);
        Assert.True(down.activeSelf && up.activeSelf);
        Assert.False(dagger.GetComponent<BoxCollider2D>().enabled);
        World.Click(gem);
        Assert.Same(gem.GetComponent<Item>(), Items.Instance.Selected);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J18_StateIsSavedAndRestoredOnContinue()
    {
        Build(() => MakeItem("CupItem", true));
        World.Step();
        World.Click(Find("Coin"));
        // Gives the coin's reveal time to finish before the chest is opened.
        World.StepSeconds(1.5f);
        World.Click(Find("Chest"));
        World.StepSeconds(0.6f);
        World.Click(Find("ToPopup"));
        World.Step();
        World.Restart(GameAssembly);
        Build(() => MakeItem("CupItem", true));
        World.Step(2);
        // After relaunch the popup is active again, with the camera on it, movement free and the
        // inventory hidden.
        Assert.Same(R(popup), CameraManager.Instance.ActiveRoom);
        Assert.True(cam.transform.position == popup.transform.position + new Vector3(-0.1f, 0.1f));
        Assert.True(CameraManager.Instance.IsMovementEnabled);
        Assert.False(inventory.activeSelf);
        Assert.True(Find("Chest") == null);
        // One coin was revealed and not spent.
        Assert.Equal("1", Find("Available").GetComponent<TextMesh>().text);
        World.Click(Find("Back"));
        Assert.Same(R(hall), CameraManager.Instance.ActiveRoom);
        World.Step();
        // Restored items are laid out in slot order, cup then dagger, at x = 0 and 1.5.
        Assert.Equal(new[] { 0f, 1.5f }, new[] { "CupItem", "DaggerItem" }.Select(n => Find(n).transform.localPosition.x));
        // A coin revealed before the restart cannot be revealed again.
        World.Click(Find("Coin"));
        World.Step();
        Assert.True(Find("CoinPrize(Clone)") == null);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J18_QuitDuringRoomMoveKeepsOldRoomUnlocked()
    {
        Build();
        World.Step();
        World.Click(Find("ToGarden"));
        // Relaunching mid-tween must leave the hall active and movement unlocked rather than stuck
        // between rooms.
        World.StepSeconds(0.5f);
        World.Restart(GameAssembly);
        Build();
        World.Step();
        Assert.Same(R(hall), CameraManager.Instance.ActiveRoom);
        Assert.True(CameraManager.Instance.IsMovementEnabled);
    }

    [Fact]
    public void J19_CoinRisesFliesToHintButtonAndCountsOnce()
    {
        // Preset so that this coin becomes the 10th found and raises the available count from 8 to
        // 9.
        UserData.SetInt("SaveSate-Hints-CoinsFound", 9);
        UserData.SetInt("SaveSate-Hints-AvailableCoins", 8);
        Sprite yellow = new Sprite(), red = new Sprite();
        GameObject bar = null;
        Build(() => Add<HintCoinsProgressBar>(bar = Obj("Bar"), ("_yellowCoin", yellow), ("_redCoin", red), ("_deltaX", 1f)));
        World.Step();
        World.Click(Find("Coin"));
        var coin = Find("CoinPrize(Clone)");
        World.StepSeconds(0.5f);
        // Half a second in, the prize's local y equals the coin's y minus the camera's y plus 5.
        // That is 2 - 0.1 + 5 = 6.9.
        Assert.Equal(Find("Coin").transform.position.y - cam.transform.position.y + 5, coin.transform.localPosition.y, 3);
        World.StepSeconds(1f);
        // By 1.5 s the prize is destroyed and the counters are updated.
        Assert.True(coin == null);
        Assert.Equal("9", Find("Available").GetComponent<TextMesh>().text);
        Assert.Contains(">10<", Find("Found").GetComponent<TextMesh>().text);
        Assert.True(Find("Coins10").activeSelf);
        // Progress bar children 8 and 9 get the yellow and red sprites, and child 10 has none.
        Assert.Equal(new[] { yellow, red, null }, new[] { 8, 9, 10 }.Select(i => bar.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite));
        Assert.Contains("design:Game:CoinRevealed:Hall-Coin", GameAnalyticsSDK.GameAnalytics.Events);
        // A second click on the same coin spawns no prize.
        World.Click(Find("Coin"));
        World.Step();
        Assert.True(Find("CoinPrize(Clone)") == null);
        Assert.Empty(World.Exceptions);
    }
}
