// The start: does the engine's part and no more. It registers builders for the scenes Menu,
// OpeningCutscene and Game with the fewest objects their scripts need, loads Menu, clicks Start,
// runs until Game is loaded, walks through the door, picks up the item, presses Escape back to
// the Menu and prints what the game logged. Run twice with the same data folder: the second run
// shows Continue (继续) and goes straight to the saved room.
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Makes an object with the given components; SetParent with false keeps the local transform,
    /// so a child starts at its parent's origin until a position is set.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    /// <summary>
    /// Reuses a component of type T already on the object (for example one listed in Obj's types)
    /// and adds one only when none is there. It then sets each named field through World.Set, so
    /// the names must be spelled as the script's fields are, and a renamed field shows up only when
    /// this runs.
    /// </summary>
    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var component = go.GetComponent<T>() ?? go.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            World.Set(component, field, value);
        }
        return component;
    }

    /// <summary>
    /// Sets the world position after parenting, so positions are given in world units even for
    /// children of the camera. The default collider is 20 by 10.
    /// </summary>
    static GameObject Clickable(string name, Vector3 position, GameObject parent = null, float width = 20, float height = 10)
    {
        var go = Obj(name, parent, typeof(SpriteRenderer), typeof(BoxCollider2D));
        go.transform.position = position;
        go.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    /// <summary>
    /// An orthographic size of 67.5 shows 135 units from bottom to top, and z of -10 keeps the
    /// camera in front of objects at z 0.
    /// </summary>
    static GameObject Camera(GameObject parent = null)
    {
        var camera = Obj("Main Camera", parent, typeof(Camera));
        camera.GetComponent<Camera>().orthographicSize = 67.5f;
        camera.transform.position = new Vector3(0, 0, -10);
        return camera;
    }

    /// <summary>
    /// Black and LoadingText start fully transparent and are handed to StartBtn through its fields.
    /// The buttons sit 20 apart with 10-high colliders, so their click areas do not overlap.
    /// </summary>
    static void BuildMenu()
    {
        Camera();
        Obj("Startup", null, typeof(Startup));
        Obj("SoundManager", null, typeof(SoundManager));
        Obj("MenuMusic", null, typeof(MenuMusic));
        var black = Obj("Black", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        black.color = Color.clear;
        var loading = Obj("LoadingText", null, typeof(TextMesh)).GetComponent<TextMesh>();
        loading.color = Color.clear;
        var start = Clickable("StartBtn", new Vector3(0, 10, 0));
        start.AddComponent<TextMesh>().text = "开始";
        Add<StartBtn>(start, ("black", black), ("_loadingText", loading));
        var reset = Clickable("ResetBtn", new Vector3(0, -10, 0));
        reset.AddComponent<TextMesh>().text = "重置";
        reset.AddComponent<ResetBtn>();
        Clickable("ExitBtn", new Vector3(0, -30, 0)).AddComponent<ExitBtn>();
    }

    static void BuildOpeningCutscene()
    {
        Camera();
        // Builds four transparent lines; Line1 to Line4 go by index into _line1 to _line4.
        var lines = Enumerable.Range(1, 4).Select(i =>
        {
            var text = Obj("Line" + i, null, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            text.color = Color.clear;
            return text;
        }).ToArray();
        var loading = Obj("LoadingText", null, typeof(TextMesh)).GetComponent<TextMesh>();
        loading.color = Color.clear;
        Add<OpeningCutsceneController>(Obj("OpeningCutscene"),
            ("_line1", lines[0]), ("_line2", lines[1]), ("_line3", lines[2]), ("_line4", lines[3]), ("_loadingText", loading));
    }

    /// <summary>
    /// The Hall stays at the origin, the Library is 240 to its right and the popup Hints room is
    /// 270 above. Everything made under the camera moves with it.
    /// </summary>
    static void BuildGame()
    {
        var rooms = Obj("Rooms");
        var hall = Obj("Hall", rooms, typeof(Room));
        var library = Obj("Library", rooms, typeof(Room));
        library.transform.position = new Vector3(240, 0, 0);
        var hints = Obj("Hints", rooms, typeof(Room));
        hints.transform.position = new Vector3(0, 270, 0);
        hints.GetComponent<Room>().IsPopup = true;

        var camera = Camera();
        var message = Obj("UpperMessage", camera, typeof(TextMeshProUGUI));
        Add<CameraManager>(camera, ("MoveSpeed", 240f), ("InitialRoom", hall.GetComponent<Room>()),
            ("_bookUnlockedText", message.GetComponent<TextMeshProUGUI>()), ("_bookIcon", Obj("BookIcon", camera)));

        var inventory = Obj("Inventory", camera);
        inventory.transform.localPosition = new Vector3(100, -50, 10);
        var container = Obj("Container", inventory);
        // The key in the inventory starts inactive; clicking KeyOnShelf below enables it and
        // disables the shelf object.
        var key = Obj("Gold KeyItem", container, typeof(SpriteRenderer), typeof(BoxCollider2D));
        key.GetComponent<BoxCollider2D>().size = new Vector2(10, 10);
        key.SetActive(false);
        key.AddComponent<Item>();
        var flying = Obj("FlyingItem", null, typeof(SpriteRenderer));
        flying.SetActive(false);
        var selectedText = Obj("SelectedItemText", null, typeof(TextMesh));
        Add<Items>(inventory, ("selectionBackground", Obj("SelectionBackground", inventory)), ("newItemEffect", Obj("NewItemEffect", inventory)),
            ("selectedItemText", selectedText.GetComponent<TextMesh>()), ("FlyingItem", flying), ("itemsContainer", container.transform),
            ("map", Obj("Map", camera)));
        Add<ItemsScrolling>(container, ("SlotsDeltaX", 12f), ("SlotsDeltaY", 12f), ("SlotsInRow", 4),
            ("_upArrow", Obj("UpArrow", inventory)), ("_downArrow", Obj("DownArrow", inventory)));

        // The door lies inside the Hall and points its click at the Library room.
        var door = Clickable("Door", new Vector3(100, 0, 0), hall);
        Add<OnClick>(door, ("targetRoom", library.GetComponent<Room>()));
        var keyOnShelf = Clickable("KeyOnShelf", new Vector3(240, -20, 0), library, 10, 10);
        // The clicked object disables itself, so the key can be taken only once.
        Add<OnClick>(keyOnShelf, ("toDisable", new[] { keyOnShelf }), ("toEnable", new[] { key }));

        var hintsSystem = Obj("HintsSystem", hints);
        Add<HintsSystem>(hintsSystem, ("availableCoinsTxt", Obj("AvailableCoins", hints, typeof(TextMesh)).GetComponent<TextMesh>()),
            ("foundCoinsTxt", Obj("FoundCoins", hints, typeof(TextMesh)).GetComponent<TextMesh>()),
            ("buyHintTxt", Obj("BuyHintText", hints, typeof(TextMesh)).GetComponent<TextMesh>()), ("buyHintBtn", Obj("BuyHintBtn", hints)),
            ("totalCoinsInGame", 60));
        Add<HintButton>(Clickable("HintButton", new Vector3(-100, 55, 0), camera, 10, 10), ("hintsRoom", hints.GetComponent<Room>()));
        var back = Clickable("BackButton", new Vector3(-100, -55, 0), camera, 10, 10);
        Add<BackButton>(back, ("_spriteRenderer", back.GetComponent<SpriteRenderer>()), ("_collider", back.GetComponent<BoxCollider2D>()),
            ("hintsRoom", hints.GetComponent<Room>()));
        var toMenu = Clickable("ReturnToMenu", new Vector3(-100, -55, 0), camera, 10, 10);
        Add<ReturnToMenu>(toMenu, ("_spriteRenderer", toMenu.GetComponent<SpriteRenderer>()), ("_collider", toMenu.GetComponent<BoxCollider2D>()));

        Obj("StateSaver", null, typeof(StateSaver));
        Obj("SoundManager", null, typeof(SoundManager));
        var wave = World.MakePrefab(() => Obj("ClickWave", null, typeof(SpriteRenderer)));
        Add<MouseManager>(Obj("MouseManager"), ("_clickWavePrefab", wave), ("_camera", camera.GetComponent<Camera>()),
            ("_normalCursor", new Texture2D(32, 32)), ("_hotSpotCursor", new Texture2D(32, 32)), ("_waitCursor", new Texture2D(32, 32)),
            ("_rightCursor", new Texture2D(32, 32)), ("_leftCursor", new Texture2D(32, 32)), ("_upCursor", new Texture2D(32, 32)),
            ("_downCursor", new Texture2D(32, 32)));
    }

    /// <summary>
    /// Checks the condition before each step and counts simulated time by adding World.DeltaTime,
    /// so a condition already true runs no step. It stops quietly when time runs out; callers print
    /// the state afterwards instead of failing. For example, with 30 seconds and a step of 0.02, it
    /// runs at most 1500 steps.
    /// </summary>
    static void RunUntil(Func<bool> condition, float maxSeconds)
    {
        for (var t = 0f; t < maxSeconds && !condition(); t += World.DeltaTime)
        {
            World.Step();
        }
    }

    static void Say(string line) => Console.WriteLine("== " + line);

    public static void Main(string[] args)
    {
        // Saved data lands in this folder, so a second run must get the same folder, either the
        // same argument or the default temporary one, to show Continue.
        Application.persistentDataPath = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "adventure-example");
        Say("data folder: " + Application.persistentDataPath);
        World.RegisterScene("Menu", BuildMenu);
        World.RegisterScene("OpeningCutscene", BuildOpeningCutscene);
        World.RegisterScene("Game", BuildGame);
        World.LoadScene("Menu");
        // Lets the Menu run for one second before StartBtn is looked up and clicked.
        World.StepSeconds(1);

        var start = GameObject.Find("StartBtn");
        Say("Menu shows \"" + start.GetComponent<TextMesh>().text + "\"; clicking it");
        World.Click(start);
        // Allows up to 30 simulated seconds for whatever comes between Menu and Game.
        RunUntil(() => SceneManager.GetActiveScene().name == "Game", 30);
        Say("scene " + SceneManager.GetActiveScene().name + " loaded at " + Time.time.ToString("F1") + " s");
        World.StepSeconds(1);
        Say("room " + CameraManager.Instance.CurrentRoomName);

        var door = GameObject.Find("Door");
        // A second run can resume in another room, so the door is clicked only from the Hall.
        if (door != null && CameraManager.Instance.CurrentRoomName == "Hall")
        {
            Say("clicking the door");
            World.Click(door);
            // Waits until the camera has reached the Library and movement is enabled again, so the
            // next click is not made while the camera is still moving.
            RunUntil(() => CameraManager.Instance.CurrentRoomName == "Library" && CameraManager.Instance.IsMovementEnabled, 5);
            Say("room " + CameraManager.Instance.CurrentRoomName);
        }
        var keyOnShelf = GameObject.Find("KeyOnShelf");
        if (keyOnShelf != null)
        {
            Say("picking up the key");
            World.Click(keyOnShelf);
            World.StepSeconds(1);
            // Takes the first Item under the inventory, or null, which is printed as empty.
            var item = Items.Instance.GetComponentsInChildren<Item>().FirstOrDefault();
            Say("inventory: " + (item != null ? item.Name + " at slot " + item.transform.localPosition : "empty"));
        }
        Say("pressing Escape");
        World.PressKey(KeyCode.Escape);
        World.Step(2);
        World.StepSeconds(1);
        // StartBtn is found again because returning to the Menu builds a new scene; the object
        // found earlier belonged to the scene that was unloaded.
        Say("scene " + SceneManager.GetActiveScene().name + "; Start reads \"" + GameObject.Find("StartBtn").GetComponent<TextMesh>().text + "\"");
        Say("analytics events: " + string.Join(", ", GameAnalyticsSDK.GameAnalytics.Events));
        Say("ads asked for: " + string.Join(", ", PRISATORGameJUCall.AdsRequested));
        // Lists the exceptions World collected while stepping; a run without errors prints 0 and
        // nothing more.
        Say("errors: " + World.Exceptions.Count);
        foreach (var e in World.Exceptions)
        {
            Console.WriteLine(e);
        }
    }
}
