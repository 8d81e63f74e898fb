/*
 * These end-to-end tests drive a simulated game scene: each test builds objects inside Scene,
 * advances time with World.Step or World.StepSeconds, simulates clicks and pointer input, then
 * asserts on active flags, texts, sprites, camera state and recorded sounds or analytics. Most
 * tests start from Core, which writes the hint counters to UserData before building the camera,
 * rooms, buttons and hints popup. The made dictionary holds created objects by name so assertions
 * can reach them later. Stages uses reflection to build the private nested hint-stage data that
 * HintsSystem reads. Most tests finish by checking that World recorded no exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests : GameTest
{
    /// <summary>
    /// Name-to-object registry filled by Off, Txt, Button and Core through the indexer, so a later
    /// object with the same name overwrites the earlier entry. In the chest test each Visit
    /// rebuilds the scene, and made["Score"] then refers to the newest board text.
    /// </summary>
    readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
    /// <summary>
    /// The only sprites given to BuyHintBtn, compared by reference so a test can prove the button
    /// switched to its pressed sprite.
    /// </summary>
    readonly Sprite up = new Sprite(), down = new Sprite();
    readonly AudioClip buySound = new AudioClip();
    /// <summary>
    /// Set only by Core; a test that never calls Core, such as the layout test, leaves these null.
    /// </summary>
    CameraManager cam;
    Room start, hintsRoom;
    GameObject hintBtn, back, menu, buy;

    /// <summary>
    /// Registers and deactivates a new object so a test can later prove that some trigger switched
    /// it on.
    /// </summary>
    GameObject Off(string name, GameObject parent = null)
    {
        var go = made[name] = Obj(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Registers a TextMesh object and returns its component, so tests can read text through either
    /// the returned value or made.
    /// </summary>
    TextMesh Txt(string name, GameObject parent) => (made[name] = Obj(name, parent, typeof(TextMesh))).GetComponent<TextMesh>();

    /// <summary>
    /// Places a clickable at (x, 4, 0) under the camera. With own true, the component also gets its
    /// own SpriteRenderer and BoxCollider2D as _spriteRenderer and _collider. HintButton is built
    /// with own false, so it receives only the fields passed in.
    /// </summary>
    GameObject Button<T>(string name, float x, bool own, params (string, object)[] fields) where T : Component
    {
        var go = made[name] = Clickable(name, new Vector3(x, 4, 0), cam.gameObject, 1);
        var sr = go.AddComponent<SpriteRenderer>();
        // Append builds a new sequence, so the caller's fields array is not modified.
        Add<T>(go, own ? fields.Append(("_spriteRenderer", sr)).Append(("_collider", go.GetComponent<BoxCollider2D>())).ToArray() : fields);
        return go;
    }

    /// <summary>
    /// Counts the entries in the sound object's AudioSource Played list whose clip equals the given
    /// clip, so a test can assert an exact number of plays.
    /// </summary>
    int Played(AudioClip clip) => made["Sound"].GetComponent<AudioSource>().Played.Count(p => p.clip == clip);

    /// <summary>The Game objects most jobs need: sound, camera over room Start with hourglass, upper text and
    /// book icon, the hints popup room with HintsSystem and its buy button, hint/back/menu buttons.</summary>
    void Core(int found = 0, int available = 0, int total = 0, Array stages = null)
    {
        // The counters are written before any game object exists, so a component that reads them
        // while starting already sees these values.
        UserData.SetInt("SaveSate-Hints-CoinsFound", found);
        UserData.SetInt("SaveSate-Hints-AvailableCoins", available);
        made["Sound"] = Obj("Sound", null, typeof(SoundManager));
        var c = Obj("Main Camera", null, typeof(Camera));
        made["Hourglass"] = Obj("Hourglass", c, typeof(SpriteRenderer), typeof(Hourglass));
        start = Add<Room>(Obj("Start"));
        // The popup room sits at x = 40, and the buy button below is placed at x = 40 inside it.
        hintsRoom = Add<Room>(made["Hints"] = Obj("Hints"), ("IsPopup", true));
        hintsRoom.transform.position = new Vector3(40, 0, 0);
        var upper = (made["Upper"] = Obj("Upper", c, typeof(TextMeshProUGUI))).GetComponent<TextMeshProUGUI>();
        // InitialRoom is start, which is why returning through the back button lands the camera on
        // start again.
        cam = Add<CameraManager>(c, ("MoveSpeed", 20f), ("InitialRoom", start), ("_bookUnlockedText", upper), ("_bookIcon", Off("BookIcon", c)));
        back = Button<BackButton>("Back", -7, true, ("hintsRoom", hintsRoom));
        menu = Button<ReturnToMenu>("Menu", -5, true);
        hintBtn = Button<HintButton>("HintBtn", 7, false, ("hintsRoom", hintsRoom));
        var h = hintsRoom.gameObject;
        buy = made["Buy"] = Clickable("Buy", new Vector3(40, -3, 0), h, 1);
        // The SpriteRenderer is added after BuyHintBtn, and the J20 sprite assertion reads this
        // renderer.
        Add<BuyHintBtn>(buy, ("upSprites", new[] { up }), ("downSprites", new[] { down }), ("hintBuySound", buySound)).gameObject.AddComponent<SpriteRenderer>();
        // Both slots start inactive. Their Text components go into _hintsTxts in the same order,
        // so slot i pairs with text i.
        var slots = new[] { Off("Hint0", h), Off("Hint1", h) };
        var hints = Add<HintsSystem>(h, ("_hintsObjs", slots), ("_hintsTxts", slots.Select(s => s.AddComponent<Text>()).ToArray()), ("availableCoinsTxt", Txt("Available", h)),
            ("foundCoinsTxt", Txt("Found", h)), ("buyHintTxt", Txt("BuyTxt", h)), ("buyHintBtn", buy), ("totalCoinsInGame", total));
        // hintStages1 is overwritten only when stages are passed; otherwise the component keeps
        // whatever it already holds.
        if (stages != null)
        {
            World.Set(hints, "hintStages1", stages);
        }
    }

    /// <summary>
    /// Builds a typed array of the private nested HintStage type, since the test cannot name it
    /// directly. Each stage gets a name, its hint strings and a single active CompleteCondition
    /// whose Object is the stage's done object.
    /// </summary>
    static Array Stages(params (string name, GameObject done, string[] hints)[] stages)
    {
        Type Nested(string n) => typeof(HintsSystem).GetNestedType(n, BindingFlags.NonPublic);
        var all = Array.CreateInstance(Nested("HintStage"), stages.Length);
        for (var i = 0; i < stages.Length; i++)
        {
            var (stage, condition) = (Activator.CreateInstance(Nested("HintStage")), Activator.CreateInstance(Nested("CompleteCondition")));
            World.Set(condition, "Object", stages[i].done);
            World.Set(condition, "IsActive", true);
            World.Set(stage, "Name", stages[i].name);
            World.Set(stage, "Hints", stages[i].hints);
            World.Set(stage, "CompleteConditions", condition);
            all.SetValue(stage, i);
        }
        return all;
    }

    [Fact]
    public void J20_HintButtonOpensHintsRoomAndCoinsBuyTheNextHint()
    {
        // Stage A's done object starts active while B's is off, so the popup works on B. One
        // available coin out of one found pays for exactly one hint.
        Scene(() => Core(1, 1, 5, Stages(("A", Obj("DoneA"), new[] { "a" }), ("B", Off("DoneB"), new[] { "Look\\nup", "Dig" }))));
        World.Step();
        World.Click(hintBtn);
        Assert.Equal(hintsRoom, cam.ActiveRoom);
        Assert.False(hintBtn.activeSelf);
        Assert.Contains("intervalopenhints", PRISATORGameJUCall.AdsRequested);
        Assert.Equal("解锁新提示?", made["BuyTxt"].GetComponent<TextMesh>().text);
        // The first purchase spends the single available coin. The checks after the 0.3-second
        // advance expect the first slot to be shown, the counter at 0 and the pressed sprite on
        // the button.
        World.Click(buy);
        World.StepSeconds(0.3f);
        Assert.True(made["Hint0"].activeSelf);
        // The stage string holds a backslash and an n rather than a newline, and the shown text is
        // expected to contain Environment.NewLine there.
        Assert.Equal("Look" + Environment.NewLine + "up", made["Hint0"].GetComponent<Text>().text);
        Assert.Equal("0", made["Available"].GetComponent<TextMesh>().text);
        Assert.Same(down, buy.GetComponent<SpriteRenderer>().sprite);
        // The second click has no coin to spend: the second slot stays hidden, the buy sound count
        // stays at one and only one RevealHint event, for B's first hint, is logged.
        World.Click(buy);
        World.StepSeconds(0.3f);
        Assert.False(made["Hint1"].activeSelf);
        Assert.Equal(1, Played(buySound));
        Assert.Equal(new[] { "design:Game:RevealHint:B0" }, GameAnalyticsSDK.GameAnalytics.Events.Where(e => e.Contains("RevealHint")));
        // Completing B's condition leaves no stage with hints left, so the popup reports there are
        // none and hides the buy button.
        made["DoneB"].SetActive(true);
        World.Step();
        Assert.Equal("没有更多提示...", made["BuyTxt"].GetComponent<TextMesh>().text);
        Assert.False(buy.activeSelf);
        World.Click(back);
        Assert.Equal(start, cam.ActiveRoom);
        Assert.True(hintBtn.activeSelf);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J21_TimersAndAnimationTriggersFireAfterTimeFrameOrLoopEnd()
    {
        // Three frames at 5 FPS last 0.2 s each, so one loop ends at 0.6 s. By 0.5 s the frame
        // trigger has fired and the end trigger has not; by 0.8 s the loop is over.
        var frames = new FramesAnimation { frames = new[] { new Sprite(), new Sprite(), new Sprite() }, FPS = 5 };
        FramesAnimator common = null, legend = null;
        Scene(() =>
        {
            Core();
            Add<OnTime>(Obj("Timer"), ("secondsToWait", 1f), ("_showHourglass", true), ("toEnable", new[] { Off("Shown") }));
            Add<OnTime>(made["Cancelled"] = Obj("Cancelled"), ("secondsToWait", 1f), ("_showHourglass", true), ("toEnable", new[] { Off("Missed") }));
            Add<DeactivateAfterTime>(made["Flash"] = Obj("Flash"), ("_seconds", 0.5f));
            var anim = Obj("Anim", null, typeof(SpriteRenderer));
            Add<FramesAnimator>(anim, ("framesAnimation", frames));
            Add<ToggleObjectsOnAnimationFrame>(anim, ("frameDisplayed", 2), ("toEnable", new[] { Off("OnFrame") }));
            Add<ToggleObjectsOnAnimationEnd>(anim, ("toEnable", new[] { Off("OnEnd") }));
            var bat = Obj("Bat", null, typeof(SpriteRenderer));
            common = Add<FramesAnimator>(bat, ("framesAnimation", new FramesAnimation { frames = frames.frames.Take(1).ToArray(), FPS = 5 }), ("Score", 0));
            legend = bat.AddComponent<FramesAnimator>();
            legend.enabled = false;
            bat.AddComponent<RandomAnimatorController>();
        });
        World.StepSeconds(0.5f);
        Assert.True(made["OnFrame"].activeSelf);
        Assert.False(made["OnEnd"].activeSelf);
        // By 0.5 s the random controller has disabled the common animator and enabled the legend
        // one.
        Assert.True(legend.enabled && !common.enabled);
        World.StepSeconds(0.3f);
        Assert.True(made["OnEnd"].activeSelf);
        Assert.False(made["Flash"].activeSelf);
        // At 0.8 s both one-second waits with _showHourglass are running, so camera movement is
        // off and the hourglass is drawn.
        Assert.False(cam.IsMovementEnabled);
        Assert.True(made["Hourglass"].GetComponent<SpriteRenderer>().enabled);
        // Deactivating this timer at 0.8 s, before its one second passes, keeps Missed hidden even
        // after the other timer fires at 1.0 s.
        made["Cancelled"].SetActive(false);
        World.StepSeconds(0.5f);
        Assert.True(made["Shown"].activeSelf);
        Assert.False(made["Missed"].activeSelf);
        Assert.True(cam.IsMovementEnabled);
        Assert.False(made["Hourglass"].GetComponent<SpriteRenderer>().enabled);
        // Re-enabling the cancelled timer starts a new wait that blocks movement again.
        made["Cancelled"].SetActive(true);
        Assert.False(cam.IsMovementEnabled);
        made["Cancelled"].SetActive(false); // the cancelled wait releases movement
        Assert.True(cam.IsMovementEnabled);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J22_TweenAndColourTriggersRunThenToggleMoveAndRepeat()
    {
        var clip = new AudioClip();
        Room hall = null;
        SpriteRenderer tint = null, pulse = null, flicker = null;
        Scene(() =>
        {
            Core();
            hall = Add<Room>(Obj("Hall"));
            hall.transform.position = new Vector3(20, 0, 0);
            var mover = made["Mover"] = Obj("Mover");
            mover.transform.localPosition = new Vector3(1, 0, 0);
            // Relative move: (1, 0, 0) plus (0, 2, 0) ends at (1, 2, 0). Because it is instant,
            // the 55 steps below are enough to finish it, play the sound once and switch the
            // camera to hall.
            Add<TweenTo>(mover, ("_to", new Vector3(0, 2, 0)), ("_isRelative", true), ("_toEnable", new[] { Off("Moved") }), ("targetRoom", hall), ("instant", true), ("sound", clip));
            tint = Obj("Tint", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            Add<ToggleObjectsOnColorChange>(tint.gameObject, ("_toColor", Color.red), ("_timeToChange", 0.5f), ("toEnable", new[] { Off("Tinted") }), ("blockCamera", true));
            pulse = Obj("Pulse", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            Add<ToggleObjectsOnColorChange>(pulse.gameObject, ("_toColor", Color.black), ("_timeToChange", 0.5f), ("_isLoop", true));
            flicker = Obj("Flicker", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            Add<ToggleObjectsOnColorChange>(flicker.gameObject, ("_toColor", Color.black), ("_timeToChange", 0.2f), ("_isRandom", true));
        });
        var reds = new List<float>();
        var flickers = new HashSet<float>();
        // Each step samples the red channel of the looping pulse and of the random flicker. The
        // first 30 samples must reach near black and the later ones must return near full red,
        // which proves the loop runs back.
        for (var i = 0; i < 55; i++)
        {
            World.Step();
            reds.Add(pulse.color.r);
            flickers.Add(flicker.color.r);
        }
        Assert.True(flickers.Count >= 5);
        Assert.True(reds.Take(30).Min() < 0.05f && reds.Skip(30).Max() > 0.95f);
        Assert.Equal(Color.red, tint.color);
        Assert.True(made["Tinted"].activeSelf);
        Assert.Equal(new Vector3(1, 2, 0), made["Mover"].transform.localPosition);
        Assert.True(made["Moved"].activeSelf);
        Assert.Equal(hall, cam.ActiveRoom);
        Assert.True(cam.IsMovementEnabled);
        Assert.Equal(1, Played(clip));
        // Toggling the object off and on resets it to its starting local position. A later
        // 1.1-second advance brings it back to (1, 2, 0).
        made["Mover"].SetActive(false);
        made["Mover"].SetActive(true);
        Assert.Equal(new Vector3(1, 0, 0), made["Mover"].transform.localPosition);
        World.StepSeconds(1.1f);
        Assert.Equal(new Vector3(1, 2, 0), made["Mover"].transform.localPosition);
        // For both the tween and the camera-blocking colour change, re-enabling starts a run that
        // disables movement, and cutting it short releases movement again.
        foreach (var cut in new[] { made["Mover"], tint.gameObject })
        {
            cut.SetActive(false);
            cut.SetActive(true);
            Assert.False(cam.IsMovementEnabled);
            cut.SetActive(false); // cut short: movement is released
            Assert.True(cam.IsMovementEnabled);
        }
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J23_CursorFollowsPointerAndWaitShowsHourglassHidingButtons()
    {
        var t = Enumerable.Range(0, 7).Select(_ => new Texture2D(32, 32)).ToArray();
        var wave = World.MakePrefab(() => Obj("Wave"));
        Scene(() =>
        {
            Core();
            var far = Add<Room>(Obj("Far"));
            far.transform.position = new Vector3(0, 30, 0);
            // The door leads to a room at y = 30, above the camera, so hovering it is expected to
            // show the up cursor. The other clickable has no OnClick and gets the hotspot cursor
            // instead.
            Add<OnClick>(made["Door"] = Clickable("Door", new Vector3(4, 0, 0)), ("targetRoom", far));
            made["Thing"] = Clickable("Thing", new Vector3(-4, 0, 0));
            Add<MouseManager>(Obj("Mouse"), ("_clickWavePrefab", wave), ("_camera", cam.GetComponent<Camera>()), ("_normalCursor", t[0]), ("_hotSpotCursor", t[1]),
                ("_upCursor", t[2]), ("_downCursor", t[3]), ("_rightCursor", t[4]), ("_leftCursor", t[5]), ("_waitCursor", t[6]));
        });
        World.PointAt(new Vector3(4, 0, 0));
        World.Step();
        Assert.Same(t[2], Cursor.Texture);
        // For the 32×32 textures the up cursor's hotspot is top centre (16, 0), and the wait
        // cursor's hotspot below is the centre (16, 16).
        Assert.Equal(new Vector2(16, 0), Cursor.HotSpot);
        World.PointAt(new Vector3(-4, 0, 0));
        World.Step();
        Assert.Same(t[1], Cursor.Texture);
        // A click on empty ground at y = -3 restores the normal cursor and spawns one wave clone
        // under the camera at that height.
        World.PointAt(new Vector3(0, -3, 0));
        World.PressMouse();
        World.Step();
        World.ReleaseMouse();
        Assert.Same(t[0], Cursor.Texture);
        var spawned = GameObject.Find("Wave(Clone)");
        Assert.Same(cam.transform, spawned.transform.parent);
        Assert.Equal(-3f, spawned.transform.position.y, 3);
        // Disabling movement is expected to show the wait cursor and the hourglass, and to hide
        // both the renderer and the collider of the hint and menu buttons. Enabling movement
        // restores them.
        cam.DisableMovement();
        World.Step();
        Assert.Same(t[6], Cursor.Texture);
        Assert.Equal(new Vector2(16, 16), Cursor.HotSpot);
        Assert.True(made["Hourglass"].GetComponent<SpriteRenderer>().enabled);
        Assert.All(new[] { hintBtn, menu }, b => Assert.False(b.GetComponent<SpriteRenderer>().enabled || b.GetComponent<BoxCollider2D>().enabled));
        cam.EnableMovement();
        World.Step();
        Assert.False(made["Hourglass"].GetComponent<SpriteRenderer>().enabled);
        Assert.True(menu.GetComponent<SpriteRenderer>().enabled && hintBtn.GetComponent<BoxCollider2D>().enabled);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J24_LayoutLetterboxesFollowsCameraAndAppliesMobileLists()
    {
        // Only the width is changed. At 2160 the viewport is pillarboxed: 15/270 + 240/270 +
        // 15/270 = 1. At 1440 it becomes letterboxed: 0.125 + 0.75 + 0.125 = 1.
        Screen.width = 2160;
        GameObject c = null, follower = null, bottom = null, canvas = null, text = null;
        Scene(() =>
        {
            c = Obj("Main Camera", null, typeof(Camera), typeof(CameraLetterboxing));
            follower = Obj("Follower");
            follower.transform.position = new Vector3(3, 2, 0);
            Add<FollowCamera>(follower, ("camera", c.transform));
            bottom = Obj("Bottom");
            bottom.transform.position = new Vector3(1, 0, 0);
            Add<FollowCameraBottom>(bottom, ("camera", c.transform), ("deltaY", 1f));
            canvas = Obj("Canvas", null, typeof(CanvasCameraScaler));
            text = Obj("Text", null, typeof(MeshRenderer));
            Add<SortingLayerExposer>(text, ("SortingLayerName", "UI"), ("SortingOrder", 5));
            Add<IfPlatform>(Obj("Platform"), ("_ifMobile", true), ("_toDisable", new[] { made["Desktop"] = Obj("Desktop") }), ("_toEnable", new[] { Off("Mobile") }));
        });
        World.Step();
        var camera = c.GetComponent<Camera>();
        Assert.Equal(15f / 270, camera.rect.x, 4);
        Assert.Equal(240f / 270, camera.rect.width, 4);
        Screen.width = 1440;
        // After the camera moves to (10, 5), the follower keeps its offset: (3, 2) + (10, 5) =
        // (13, 7). The bottom follower keeps x = 1 + 10 = 11, but its y is expected at 1 instead
        // of following the camera.
        c.transform.position = new Vector3(10, 5, 0);
        World.Step();
        Assert.Equal(0.125f, camera.rect.y, 4);
        Assert.Equal(0.75f, camera.rect.height, 4);
        Assert.Equal(new Vector3(13, 7, 0), follower.transform.position);
        Assert.Equal(new Vector3(11, 1, 0), bottom.transform.position);
        Assert.Equal(new Vector2(1, 10), canvas.GetComponent<CanvasScaler>().referenceResolution);
        Assert.Same(camera, canvas.GetComponent<Canvas>().worldCamera);
        Assert.Equal(("UI", 5), (text.GetComponent<MeshRenderer>().sortingLayerName, text.GetComponent<MeshRenderer>().sortingOrder));
        // The expected states mean the mobile branch of IfPlatform ran in this harness: the
        // desktop list is disabled and the mobile list enabled.
        Assert.False(made["Desktop"].activeSelf);
        Assert.True(made["Mobile"].activeSelf);
    }

    [Fact]
    public void J25_EndCrossfadesSlidesBoardAndCountsCoinsYellowThenRed()
    {
        var (yellow, red) = (new Sprite(), new Sprite());
        AudioSource old = null, ending = null;
        TextMesh title = null, score = null;
        SpriteRenderer[] coins = null;
        Scene(() =>
        {
            // Three coins found with one still available. The expected sprites are one yellow and
            // two red, and the fourth slot stays empty because only three of the four coins were
            // found.
            Core(3, 1, 4);
            old = Obj("Music", null, typeof(AudioSource)).GetComponent<AudioSource>();
            ending = Obj("EndMusic", null, typeof(AudioSource)).GetComponent<AudioSource>();
            ending.volume = 0;
            var board = made["Board"] = Obj("Board");
            score = Txt("Score", board);
            coins = Enumerable.Range(0, 4).Select(i => Obj("Coin", board, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()).ToArray();
            var sure = Off("Insurance");
            var sb = Add<ScoreBoard>(board, ("coins", coins), ("CoinYellow", yellow), ("CoinRed", red), ("scoreTxt", score), ("_scoreBoardFinishInsurance", sure));
            title = Obj("End", null, typeof(TextMesh)).GetComponent<TextMesh>();
            title.color = Color.clear;
            Add<End>(title.gameObject, ("musics", new[] { old }), ("musicsToEnables", new[] { ending }), ("scoreBoard", sb), ("_scoreBoardFinishInsurance", sure));
        });
        // After 3.1 s the old music is silent and the ending music is at full volume. The menu
        // button is hidden until the tally ends.
        World.StepSeconds(3.1f);
        Assert.Equal((0f, 1f), (old.volume, ending.volume));
        Assert.False(menu.GetComponent<SpriteRenderer>().enabled);
        World.StepSeconds(3.5f);
        Assert.Equal(Color.white, title.color);
        Assert.Equal(10f, made["Board"].transform.localPosition.y);
        World.StepSeconds(1.2f);
        Assert.Equal("Score: 10/20", score.text);
        World.StepSeconds(1.7f);
        // The final score fits five points per yellow coin and two per red one: 1 × 5 + 2 × 2 = 9.
        // The twenty comes from the four coins in the game.
        Assert.Equal(new[] { yellow, red, red, null }, coins.Select(s => s.sprite));
        Assert.Equal("Score: 9/20", score.text);
        Assert.True(menu.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void J25_EndScoreOpensChestsThenSecondVisitReplaysOnlyNewCoins()
    {
        var (yellow, red, clink) = (new Sprite(), new Sprite(), new AudioClip());
        // Each visit builds a fresh scene with twelve coins in the game and a 2 × 10 coin board,
        // requests a score update after one step, then runs eight seconds so the whole tally can
        // finish.
        EndScore Visit(int found, int available)
        {
            EndScore tally = null;
            Scene(() =>
            {
                Core(found, available, 12);
                var board = Obj("Board");
                tally = Add<EndScore>(Obj("EndScore"), ("_board", board.transform), ("_chests", new[] { Off("Chest0"), Off("Chest1") }),
                    ("_chestsItems", new[] { Off("Item0"), Off("Item1") }), ("_theEndQM", Off("QM")), ("_theEndAllFound", Off("AllFound")),
                    ("_goldPickaxe", Off("Pickaxe")), ("_goldPickaxeActivated", Off("PickaxeOn")), ("_achievementFinishWithoutHints", Off("NoHints")),
                    ("_coinSound", clink), ("_yellowCoin", yellow), ("_redCoin", red), ("_coinRows", 2), ("_coinColumns", 10), ("_coinsSpeed", 20f), ("scoreTxt", Txt("Score", board)));
            });
            World.Step();
            tally.UpdateScore();
            World.StepSeconds(8);
            return tally;
        }
        // The first visit, with ten found and none spent, gives 10 × 5 = 50 of 12 × 5 = 60. It
        // opens the first chest's item and shows the no-hints achievement.
        Visit(10, 10);
        Assert.True(made["Item0"].activeSelf && made["QM"].activeSelf && made["NoHints"].activeSelf);
        Assert.False(made["Chest0"].activeSelf || made["AllFound"].activeSelf || made["Pickaxe"].activeSelf);
        Assert.Equal("Score: 50/60", made["Score"].GetComponent<TextMesh>().text);
        Assert.True(cam.IsMovementEnabled);
        World.Restart(GameAssembly);
        // _coins is private, so it is read through World.Get. Slots 10 and 11 hold the two coins
        // not counted at the first visit, and slot 12 stays empty.
        var coins = World.Get<SpriteRenderer[]>(Visit(12, 11), "_coins");
        Assert.Equal(3, Played(clink));
        Assert.Equal(new[] { yellow, red, null }, coins.Skip(10).Take(3).Select(s => s.sprite));
        Assert.Equal("Score: 57/60", made["Score"].GetComponent<TextMesh>().text);
        Assert.True(made["Item0"].activeSelf && made["AllFound"].activeSelf && made["Pickaxe"].activeSelf);
        // The visit stores the found count under EndScoreCoinsFound. The next three lines
        // overwrite the stored values to set up a third visit.
        Assert.Equal(12, UserData.GetInt("EndScoreCoinsFound", 0));
        UserData.SetInt("EndScoreCoinsFound", 10); // ten found, all ten spent
        UserData.SetInt("EndScoreUsedCoins", 10);
        UserData.SetInt("EndScoreOpenChests", 0);
        World.Restart(GameAssembly);
        Visit(20, 10); // ten unspent: the first chest shows, then opens
        // After the third visit the first item is shown and both chests are hidden.
        Assert.True(made["Item0"].activeSelf && !made["Chest0"].activeSelf && !made["Chest1"].activeSelf);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J26_UpperMessageShowsFadesClearsAndNewerReplacesOlder()
    {
        GameObject book = null;
        Scene(() =>
        {
            Core();
            Add<LibraryBook>(book = Clickable("Book", Vector3.zero), ("Name", "Tome"));
        });
        var text = made["Upper"].GetComponent<TextMeshProUGUI>();
        World.Step();
        // Clicking the book is expected to write its name wrapped in a red colour tag into the
        // upper text. By 3.5 s the text is fading but still there, and by 5.5 s it is cleared.
        World.Click(book);
        Assert.Equal("<color=red>Tome</color>", text.text);
        World.StepSeconds(3.5f);
        Assert.True(text.color.a < 1 && text.text != "");
        World.StepSeconds(2f);
        Assert.Equal("", text.text);
        World.Click(book);
        World.StepSeconds(2f);
        // A newer message shown while the book message is still up replaces it. After 1.5 s the
        // text reads Newer at full white, and 2 s later it is cleared.
        cam.ShowUpperMessage("Newer", 2, 1);
        World.StepSeconds(1.5f);
        Assert.Equal(("Newer", Color.white), (text.text, text.color));
        World.StepSeconds(2f);
        Assert.Equal("", text.text);
        var home = cam.transform.position;
        // The first shake would last until 1.0 s. The replacement started at 0.3 s runs for 0.5 s,
        // until 0.8 s. The camera is still off its home position at 0.5 s and back home at 0.9 s,
        // so the shorter replacement decides when the shake ends.
        cam.ShakeCamera(1);
        World.StepSeconds(0.3f);
        cam.ShakeCamera(0.5f); // replaces the running shake
        World.StepSeconds(0.2f);
        Assert.NotEqual(home, cam.transform.position);
        World.StepSeconds(0.4f);
        Assert.Equal(home, cam.transform.position);
        // The icon was created inactive by Core through Off, so it being active here comes from
        // ShowBookIcon.
        cam.ShowBookIcon();
        Assert.True(made["BookIcon"].activeSelf);
        Assert.Empty(World.Exceptions);
    }
}
