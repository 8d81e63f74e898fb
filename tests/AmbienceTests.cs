/*
 * Drives scripted scene components through the World test harness and checks, by object
 * visibility, positions, light intensities, text and recorded sounds, what each component does
 * over time. Each test builds its scene inside Scene, registers named objects in the _o dictionary
 * through O or C, then advances frames or seconds and asserts on those names. The helper methods
 * all read and write that shared dictionary, so an object must be registered under a name before
 * Shown, Hidden, P, S or G can look it up. Dispose fails any test that left exceptions recorded in
 * World.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class AmbienceTests : GameTest
{
    /// <summary>
    /// Name-to-object registry shared by all helpers and rebuilt by each test, since xUnit creates
    /// a new instance per fact.
    /// </summary>
    readonly Dictionary<string, GameObject> _o = new Dictionary<string, GameObject>();

    /// <summary>
    /// Creates an object with Obj and stores it under its name before setting its active state. A
    /// second call with the same name replaces the earlier entry, so later lookups see only the
    /// newest object.
    /// </summary>
    GameObject O(string name, bool on = true)
    {
        var go = _o[name] = Obj(name);
        go.SetActive(on);
        return go;
    }

    /// <summary>
    /// Creates a registered object and returns the component added to it, which lets a component
    /// serve directly as a field value or as the target of a later Set.
    /// </summary>
    T C<T>(string name, bool on = true) where T : Component => O(name, on).AddComponent<T>();

    /// <summary>
    /// Throws KeyNotFoundException for any name never registered, so objects made by Clickable must
    /// be stored in _o by hand before this is used.
    /// </summary>
    T G<T>(string name) => _o[name].GetComponent<T>();

    /// <summary>
    /// Reads activeSelf and not activeInHierarchy, so an object counts as shown even when a parent
    /// is inactive.
    /// </summary>
    bool On(string name) => _o[name].activeSelf;

    /// <summary>
    /// Assert.All runs the action on every name and reports the failures together, so one missing
    /// name does not stop the rest from being set.
    /// </summary>
    void Set(bool on, params string[] names) => Assert.All(names, n => _o[n].SetActive(on));

    /// <summary>
    /// The name is attached to the failure message so the test shows which object was wrong.
    /// </summary>
    void Shown(params string[] names) => Assert.All(names, n => Assert.True(On(n), n + " hidden"));

    void Hidden(params string[] names) => Assert.All(names, n => Assert.False(On(n), n + " shown"));

    string Text(string name) => G<TextMeshPro>(name).text;

    Vector3 P(string name) => _o[name].transform.localPosition;

    Vector3 S(string name) => _o[name].transform.localScale;

    static void Sound() => Obj("Sound", null, typeof(SoundManager));

    static void View(float size = 5) => Obj("Camera", null, typeof(Camera)).GetComponent<Camera>().orthographicSize = size;

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Joins the clip names played on the Sound object's AudioSource in order. A null clip adds an
    /// empty entry, because string.Join writes null as empty text.
    /// </summary>
    static string Sounds() => string.Join(",", GameObject.Find("Sound").GetComponent<AudioSource>().Played.Select(p => p.clip?.name));

    /// <summary>
    /// Compares vectors by distance, so (10, 5.005) still matches (10, 5).
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"{expected} != {actual}");

    /// <summary>
    /// The range is inclusive at both ends: Near(5, 4.99) passes and Near(5, 4.98) fails.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 0.01f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);

    /// <summary>
    /// Steps to an absolute time instead of by a duration: the target frame count is seconds /
    /// DeltaTime rounded, minus the frames already run. If the current frame is already the target,
    /// no frames run.
    /// </summary>
    static void At(float seconds) => World.Step((int)System.Math.Round(seconds / World.DeltaTime) - World.Frame);

    /// <summary>
    /// The exceptions are copied before base.Dispose and asserted after it, so the base teardown
    /// still runs even when a recorded exception fails the test.
    /// </summary>
    public override void Dispose()
    {
        var thrown = World.Exceptions.ToList();
        base.Dispose();
        Assert.Empty(thrown);
    }

    [Fact]
    public void J44_KnotRopeDragMovesKnotWithinThirtyAndSlidesBothRopes()
    {
        Scene(() =>
        {
            View(50);
            // The tuples set the named fields of KnotRope to the horizontal and vertical rope
            // transforms.
            Add<KnotRope>(O("Knot"), ("horizontal", O("H").transform), ("vertical", O("V").transform));
            Clickable("Part", Vector3.zero, _o["Knot"]).AddComponent<KnotRopePart>();
        });
        World.PointAt(Vector3.zero);
        World.PressMouse();
        World.Step();
        // The pointer moves within the limit, so the knot follows it exactly to (10, 5).
        World.PointAt(new Vector3(10, 5));
        World.Step();
        Near(new Vector3(10, 5), P("Knot"));
        // Moving the pointer to x 60 is past the limit: the knot stops at x 30 but still takes y
        // -5. The horizontal rope takes only the knot's y and the vertical rope takes only its x.
        World.PointAt(new Vector3(60, -5));
        World.Step();
        Near(new Vector3(30, -5), P("Knot"));
        Near(new Vector3(0, -5), P("H"));
        Near(new Vector3(30, 0), P("V"));
        World.ReleaseMouse();
        // After release the pointer moves back to the origin, and the knot must stay where it was
        // dropped.
        World.PointAt(Vector3.zero);
        World.Step(2);
        Near(new Vector3(30, -5), P("Knot"));
    }

    [Fact]
    public void J45_MirrorReversesHoleGemsAndRainbowStoneTakesSelectedGems()
    {
        Items items = null;
        Scene(() =>
        {
            View();
            Sound();
            items = Add<Items>(Obj("Items"));
            // Items is disabled so that only the Selected values assigned below decide which gem
            // is held.
            items.enabled = false;
            Add<MouseHole>(O("Hole"), ("inHoleGem", Enumerable.Range(0, 4).Select(i => O("In" + i, i == 0)).ToArray()),
                ("outHoleGem", Enumerable.Range(0, 4).Select(i => O("Out" + i, false)).ToArray()), ("topMirror", O("Mirror", false)));
            // ItemStoneGemPair is a non-public nested type, so the array is built from the type
            // found by reflection. Its element type then matches the itemStoneGems field, and it
            // can be assigned through Add.
            var pairs = System.Array.CreateInstance(typeof(RainbowStone).GetNestedType("ItemStoneGemPair", System.Reflection.BindingFlags.NonPublic), 2);
            for (var i = 0; i < 2; i++)
            {
                var pair = System.Activator.CreateInstance(pairs.GetType().GetElementType());
                C<Item>("Gem" + i).enabled = false;
                World.Set(pair, "ItemGem", _o["Gem" + i]);
                World.Set(pair, "StoneGem", O("StoneGem" + i, false));
                pairs.SetValue(pair, i);
            }
            // Clickable objects are stored in _o by hand so that Click and the visibility helpers
            // can find them by name.
            Add<RainbowStone>(_o["Stone"] = Clickable("Stone", Vector3.zero), ("itemStoneGems", pairs), ("rainbowBridge", O("Bridge", false)), ("_rainbowSound", Clip("rainbow")));
        });
        World.Step();
        // With the mirror turned on, the expected state is reversed: the last in-hole gem and the
        // first out-hole gem are shown, and the opposite ends are hidden.
        Set(true, "Mirror");
        World.Step();
        Shown("In3", "Out0");
        Hidden("In0", "Out3");

        for (var i = 0; i < 2; i++)
        {
            // Checked before each click, so the bridge must stay hidden until the last gem is
            // placed.
            Hidden("Bridge");
            items.Selected = G<Item>("Gem" + i);
            World.Click(_o["Stone"]);
            Shown("StoneGem" + i);
            Hidden("Gem" + i);
        }
        Shown("Bridge");
        Hidden("Stone");
        Assert.Equal("rainbow", Sounds());
    }

    [Fact]
    public void J46_WingedKeyDropsAtTheLockAndChestCrushesAfterItsDelay()
    {
        WingedKeyAndLockLogic key = null;
        Scene(() =>
        {
            Sound();
            key = Add<WingedKeyAndLockLogic>(O("Key"), ("_wingedKeyOnAir", O("Air")), ("_wingedKeyEscaping", O("Escaping", false)),
                ("_wingedKeyReturning", O("Returning", false)), ("_wingedKeyOnGround", O("Ground", false)),
                ("_wingedKeyOnGroundStuck", O("Stuck", false)), ("_lock", O("Lock", false)), ("_lockWithHoney", O("Honey", false)));
            Add<WingedChestCrushing>(O("Crusher"), ("_wingedChestPlaced", O("Chest")), ("_crushingDelay", 1f),
                ("_toEnable", new[] { O("Pieces", false) }), ("_crushSound", Clip("crush")));
        });
        // Execute is called three times, and each call depends on which objects are active at that
        // moment: with no lock active the key stays in the air, once the lock is active it drops
        // to the ground, and with the returning and honey objects active it becomes stuck.
        key.Execute();
        Shown("Air");
        Set(true, "Lock");
        key.Execute();
        Shown("Ground");
        Hidden("Air");
        Set(true, "Returning", "Honey");
        Set(false, "Lock");
        key.Execute();
        Shown("Stuck");
        Hidden("Returning");

        G<WingedChestCrushing>("Crusher").TryCrushing();
        // The crush delay is 1 second. At 0.9 seconds the chest must still be shown, and by 1.1
        // seconds it is replaced by the pieces.
        World.StepSeconds(0.9f);
        Shown("Chest");
        World.StepSeconds(0.2f);
        Hidden("Chest");
        Shown("Pieces");
        Assert.Equal("crush", Sounds());
    }

    [Fact]
    public void J47_BarrelBreaksInStagesEmeraldBreaksAndCoinFallsOnce()
    {
        Scene(() =>
        {
            Sound();
            Add<BarrelBreakManager>(O("Barrel"), ("_barrel1", O("B1")), ("_barrel2", O("B2", false)), ("_barrel3", O("B3", false)),
                ("_barrel4", O("B4", false)), ("_barrel5", O("B5", false)), ("_hourglass", O("Hourglass")),
                ("_breaksmallSound", Clip("small")), ("_breakBigSound", Clip("big")), ("_breakTotalSound", Clip("total")));
            Add<EmeraldBreakCounter>(O("Emerald"), ("_hitsToBreak", 3), ("_touchedObj", O("Touched", false)),
                ("_brokeObj", O("Broke", false)), ("_hiddenDoor", O("Door", false)), ("_touchSound", Clip("touch")), ("_breakSound", Clip("break")));
            Add<EmeraldAchievementChecker>(O("Checker"), ("_activeCondition", _o["Broke"]), ("_achievement", O("Achievement", false)));
            Add<CoinFromCeilingManager>(O("Ceiling"), ("_coinAlreadyFell", O("Fell", false)), ("_coinFalling", O("Falling", false)));
        });
        // Five hits end on the fifth barrel stage with the fourth stage and the hourglass hidden.
        for (var i = 0; i < 5; i++)
        {
            G<BarrelBreakManager>("Barrel").HitBarrel();
        }
        Shown("B5");
        Hidden("B4", "Hourglass");
        for (var i = 0; i < 3; i++)
        {
            // The door is checked before each touch, so it must appear only on the third touch,
            // which matches _hitsToBreak.
            Hidden("Door");
            G<EmeraldBreakCounter>("Emerald").Touched();
        }
        Shown("Touched", "Broke", "Door");
        G<EmeraldAchievementChecker>("Checker").Check();
        Shown("Achievement");
        // One string fixes the order of the barrel sounds and the emerald sounds together. Five
        // barrel hits give four barrel sounds here.
        Assert.Equal("small,small,big,total,touch,touch,break", Sounds());

        var coin = G<CoinFromCeilingManager>("Ceiling");
        // A shake of 60 alone does not drop the coin, but a total of 120 does. After the falling
        // object is hidden, a further 100 must not drop it again.
        coin.AddShake(60);
        Hidden("Falling");
        coin.AddShake(60);
        Shown("Falling");
        Set(false, "Falling");
        coin.AddShake(100);
        Hidden("Falling");
    }

    [Fact]
    public void J48_DogWalksBarksAndDiesOnlyUnderAFallingStalactite()
    {
        StalactiteManager manager = null;
        Scene(() =>
        {
            View(50);
            Sound();
            var dog = Add<Dog>(_o["Dog"] = Clickable("Dog", Vector3.zero), ("_barkSound", Clip("bark")), ("_rightX", 100f), ("_deadlyX", 35f),
                ("_deadlyDistance", 5f), ("_walkSpeed", 10f), ("_barkTime", 2f), ("_toEnableOnDeath", new[] { O("Bones", false) }), ("_dogCrushSound", Clip("crush")));
            dog.gameObject.AddComponent<FramesAnimator>();
            Add<FallingStalactite>(O("Falling", false), ("_stalactite", O("Stalactite")), ("_BreakingStalactite", O("Breaking", false)),
                ("_endStalactite", O("End", false)), ("_dog", dog));
            manager = Add<StalactiteManager>(O("Manager"), ("_stalactite", _o["Stalactite"]), ("_shakingStalactite", _o["Falling"]),
                ("_BuildingStalactite", O("Building", false)), ("_dog", dog));
        });
        World.StepSeconds(0.5f);
        // Walk speed 10 for 0.5 seconds gives x = 10 * 0.5 = 5.
        Near(5, P("Dog").x);
        manager.StartFall();
        Hidden("Stalactite");
        World.StepSeconds(0.8f);
        Shown("Breaking");
        // While the dog is away from _deadlyX, the fall ends with the stalactite rebuilt, the dog
        // alive and no bones.
        manager.CheckDog();
        World.StepSeconds(2.1f);
        Shown("Building", "Stalactite", "Dog");
        Hidden("Falling", "Bones");

        World.Click(_o["Dog"]);
        var x = P("Dog").x;
        // The click is expected to bring the dog into the deadly band, 35 ± 5.
        Assert.InRange(x, 30, 40);
        manager.StartFall();
        World.StepSeconds(0.8f);
        // The x value equal to the earlier reading shows the dog stopped moving once crushed.
        Assert.Equal(x, P("Dog").x);
        Hidden("Dog");
        Shown("Bones", "End");
        Assert.Equal("bark,crush", Sounds());
    }

    [Fact]
    public void J49_CoralBubblesRiseVanishPopAndOneGoldBubble()
    {
        Coral coral = null;
        Scene(() =>
        {
            View(30);
            Sound();
            // The prefabs are built by factories, so each spawn creates a new object and Find can
            // match the "(Clone)" name.
            var pop = World.MakePrefab(() => new GameObject("Pop"));
            var bubble = World.MakePrefab(() => Add<BubbleSmall>(new GameObject("Bubble", typeof(BoxCollider2D)),
                ("_popEffectPrefab", pop), ("_popSound", Clip("pop"))).gameObject);
            coral = Add<Coral>(O("Coral"), ("_bubblePrefab", bubble), ("_height", 20f), ("_bubbleWithGoldCoin", O("Gold", false)),
                ("_bubbleWithGoldCoinTaken", O("Taken", false)));
            // The coral sits at y -20 with a height of 20, so after one second a rising bubble
            // above -10 has left its starting point.
            coral.transform.position = new Vector3(0, -20);
        });
        coral.EmitBubbles();
        var bubbles = coral.transform.childCount;
        // The emitted bubble count varies, so only a range is checked. Each bubble becomes a child
        // of the coral.
        Assert.InRange(bubbles, 2, 7);
        World.Click(coral.transform.GetChild(0).gameObject);
        Assert.Equal(bubbles - 1, coral.transform.childCount);
        Assert.NotNull(GameObject.Find("Pop(Clone)"));
        Assert.Equal("pop", Sounds());
        World.StepSeconds(1);
        Assert.True(coral.transform.GetChild(0).position.y > -10);
        // After 5.1 seconds in total, every remaining bubble has removed itself.
        World.StepSeconds(4.1f);
        Assert.Equal(0, coral.transform.childCount);

        coral.EmitBubbleWithGoldCoin();
        Shown("Gold");
        // Once the taken marker is active, a second gold emission must not show the gold bubble
        // again.
        Set(false, "Gold");
        Set(true, "Taken");
        coral.EmitBubbleWithGoldCoin();
        Hidden("Gold");
    }

    [Fact]
    public void J50_NoAirSendsPlayerBackAndInfiniteDoorLoopsBack()
    {
        CameraManager camera = null;
        Room shore = null, sea = null;
        Scene(() =>
        {
            // The UI object is placed far from the rooms and the door, so clicks in the test
            // cannot hit it.
            var ui = Clickable("Ui", new Vector3(500, 500)).AddComponent<SpriteRenderer>();
            Add<ReturnToMenu>(ui.gameObject, ("_spriteRenderer", ui), ("_collider", ui.GetComponent<BoxCollider2D>()));
            Add<BackButton>(ui.gameObject, ("_spriteRenderer", ui), ("_collider", ui.GetComponent<BoxCollider2D>()));
            Sound();
            shore = Add<Room>(O("Shore"));
            sea = Add<Room>(O("Sea"), ("toEnable", new[] { O("Air", false) }));
            var fake = Add<Room>(O("Fake"));
            (sea.transform.position, fake.transform.position) = (new Vector3(20, 0), new Vector3(40, 0));
            Add<NoAir>(_o["Air"], ("underWaterHeart", O("Heart", false)), ("airTime", 1f), ("returnTo", shore), ("_outOfWaterSound", Clip("gasp")));
            camera = Add<CameraManager>(Obj("Camera", null, typeof(Camera)), ("MoveSpeed", 40f), ("InitialRoom", shore),
                ("_bookUnlockedText", C<TextMeshProUGUI>("Book")));
            Add<InifniteDoor>(Clickable("Door", Vector3.zero), ("targetRoom", fake), ("returnRoom", sea), ("toActivate", O("Corridor", false)),
                ("toDisactivate", O("Wall")), ("_deactivateAtTrapEnd", O("Trap")), ("_activateAtTrapEnd", O("TrapEnd", false)));
        });
        World.Step();
        camera.MoveToRoom(sea);
        // At MoveSpeed 40, the 20-unit move to the sea room takes 20 / 40 = 0.5 seconds, so 0.6
        // seconds is enough.
        World.StepSeconds(0.6f);
        Assert.Equal(sea, camera.ActiveRoom);
        Shown("Air");
        // airTime is 1 second, so after 1.1 seconds in the sea the air object is hidden and the
        // gasp sound has played.
        World.StepSeconds(1.1f);
        Hidden("Air");
        Assert.Equal("gasp", Sounds());
        // After the gasp, the camera is expected back in the shore room given as returnTo.
        World.StepSeconds(0.6f);
        Assert.Equal(shore, camera.ActiveRoom);

        // With the heart active, the later stay in the sea room must not end the air object after
        // airTime.
        Set(true, "Heart");
        World.Click(GameObject.Find("Door"));
        Shown("Corridor");
        Hidden("Wall");
        // Clicking the door opens the corridor immediately, and after 1.2 seconds the camera has
        // arrived at the sea room given as returnRoom, with the trap objects swapped.
        World.StepSeconds(1.2f);
        Assert.Equal(sea, camera.ActiveRoom);
        Near(new Vector3(19.9f, 0.1f), camera.transform.position);
        Hidden("Trap");
        Shown("TrapEnd");
        World.StepSeconds(1.1f);
        Shown("Air");
    }

    [Fact]
    public void J51_SwitchesAndMessagesEachShowTheirResult()
    {
        Scene(() =>
        {
            View();
            Sound();
            Add<MakeTotemAngry>(O("Totem"), ("_totemsAngryObj", O("AngryMark", false)), ("_totemsNormal", O("Normal")), ("_totemsAngry", O("Angry", false)));
            Add<BirdInGardenManager>(O("Garden"), ("_birdStanding", O("Standing")), ("_birdFlying", O("Flying", false)));
            Add<BirdEscapeAndDropFeather>(O("Escape"), ("_conditionActiveObject", O("Perched")), ("toDisable", new[] { O("Bird") }),
                ("toEnable", new[] { O("Feather", false) }));
            Add<WizardEntranceCutscene>(O("Entrance"), ("_firstTimeEnterObj", O("FirstTime")), ("_moveToCutsceneObj", O("Cutscene", false)));
            Add<TutorialSpell>(O("Tutorial"), ("_tutorialObj", O("Hint", false)), ("_spellObj", O("Spell")), ("_MouseIsUnderstandableObj", O("Understood", false)));
            Add<DoorIconStatus>(O("DoorStatus"), ("_closeIcon", O("CloseIcon", false)), ("_objActiveWhenClosed", O("Closed")), ("_unvisitedDoorIndicator", O("Unvisited")));
            Add<BeesMessageHack>(O("Bees", false), ("_understandableObj", O("Understands")), ("messageText", C<TextMeshPro>("BeesText")));
            Add<MouseWarningsGenerator>(O("Warnings"), ("_message", C<TextMeshPro>("Warn", false)), ("_messageInSecretRoom", C<TextMeshPro>("SecretWarn", false)),
                ("_messages", new[] { "a", "b" }));
            Add<GenieController>(O("Genie"), ("_genieMessageText", C<TextMeshPro>("GenieText")), ("_messages", new[] { "x", "y" }));
            Add<VisitedPercentsUpdate>(O("Map"), ("_notVisitedMarks", Enumerable.Range(0, 6).Select(i => O("Mark" + i, i < 3)).ToList()),
                ("_percentsText", C<TextMeshPro>("Percents")));
            Add<TelescopeView>(_o["Lens"] = Clickable("Lens", Vector3.zero), ("_scopeObject", O("Scope")));
            var call = new UnityEvent();
            // The drum's event is wired to a LocalSoundGenerator on the speaker, so the drum click
            // also plays through that speaker.
            call.AddListener(C<AudioSource>("Speaker").gameObject.AddComponent<LocalSoundGenerator>().PlaySound);
            Add<Drum>(_o["Drum"] = Clickable("Drum", new Vector3(6, 0)), ("_drumSound", Clip("drum")), ("call", call)).gameObject.AddComponent<SpriteRenderer>();
            Add<BatteringSoundInView>(O("Ram"), ("_audioSource", G<AudioSource>("Speaker")), ("_batteringSound", Clip("ram")));
        });
        World.Step();
        G<MakeTotemAngry>("Totem").Execute();
        G<BirdInGardenManager>("Garden").Execute();
        G<BirdEscapeAndDropFeather>("Escape").Execute();
        Assert.Null(Item.JustObtainedFrom); // a later mix appears in place
        G<WizardEntranceCutscene>("Entrance").Execute();
        // Passing true selects the secret-room message, so the secret warning is shown and the
        // plain warning stays hidden.
        G<MouseWarningsGenerator>("Warnings").Execute(true);
        G<GenieController>("Genie").ShowGenieMessage();
        G<VisitedPercentsUpdate>("Map").UpdatePercents();
        Set(true, "Bees");
        // Bees and Unvisited change after their components were created, and the next Step lets
        // the components react to those changes.
        Set(false, "Unvisited");
        World.Step();
        Shown("Angry", "AngryMark", "Flying", "Feather", "Cutscene", "Hint", "CloseIcon", "SecretWarn");
        Hidden("Normal", "Standing", "Bird", "Perched", "FirstTime", "Warn");
        Assert.Equal("Flowers for honey!", Text("BeesText"));
        // The message is picked from the given list, so the test checks only that the text is one
        // of the entries.
        Assert.Contains(Text("SecretWarn"), new[] { "a", "b" });
        Assert.Contains(Text("GenieText"), new[] { "x", "y" });
        Assert.Equal("70%", Text("Percents"));
        G<GenieController>("Genie").DeleteGenieMessage();
        Assert.Equal("", Text("GenieText"));
        Set(true, "Understood");
        World.Step();
        Hidden("Hint", "Tutorial");

        // With the scope at (-1, -1) and the pointer at (1, 1), the scope is expected to move only
        // to (-0.8, -0.8) in one frame.
        _o["Scope"].transform.position = new Vector3(-1, -1);
        World.PointAt(new Vector3(1, 1));
        World.Step();
        Near(new Vector3(-0.8f, -0.8f), P("Scope"));
        // This pointer position is off the lens, so five more frames must leave the scope where it
        // was.
        World.PointAt(new Vector3(0, 4.5f));
        World.Step(5);
        Near(new Vector3(-0.8f, -0.8f), P("Scope"));

        World.Click(_o["Drum"]);
        // The click briefly enlarges and tints the drum, and both are back to exactly one and
        // white after 0.2 seconds.
        Assert.InRange(S("Drum").x, 1.01f, 1.2f);
        Assert.NotEqual(Color.white, G<SpriteRenderer>("Drum").color);
        World.StepSeconds(0.2f);
        Assert.Equal(Vector3.one, S("Drum"));
        Assert.Equal(Color.white, G<SpriteRenderer>("Drum").color);
        G<BatteringSoundInView>("Ram").MakeSound();
        var speaker = G<AudioSource>("Speaker");
        Assert.True(speaker.isPlaying);
        Assert.Equal("drum", Sounds());
        // Index 1 is checked because the speaker has already recorded one play before MakeSound.
        // The battering sound must play at volume 0.25.
        Assert.Equal(("ram", 0.25f), (speaker.Played[1].clip.name, speaker.Played[1].volume));
    }

    [Fact]
    public void J52_AmbienceMovesScalesFadesFlickersAndStops()
    {
        // The soul prefab is made before Scene, so the emitter can hold it as its _soulLvl0 field.
        var soul = World.MakePrefab(() => new GameObject("Soul"));
        Scene(() =>
        {
            foreach (var type in new[] { typeof(Cloud), typeof(Dragon), typeof(SunStone), typeof(Shaking), typeof(UpDown), typeof(BatFlyingToCamera), typeof(Chest) })
            {
                // These components need no fields set. Each object is named after its type, so
                // type.Name works as the lookup key.
                O(type.Name).AddComponent(type);
            }
            Add<CloudInDiningRoom>(O("Dining"), ("_minDuration", 1f), ("_maxDuration", 1f));
            Add<Floater>(O("Float"), ("_duration", 1f));
            Add<ShipFloater>(O("Ship"), ("_floatingParts", new[] { O("Hull") }));
            Add<FlyingSoul>(O("Fly"), ("_timeToDestroy", 3f), ("_chanceToNotBurried", 0f), ("_minTimeToGoUp", 1f), ("_maxTimeToGoUp", 1f));
            var cleanse = C<SpriteRenderer>("Cleanse");
            cleanse.color = new Color(1, 0, 0, 0.5f);
            Add<ClansingSoul>(cleanse.gameObject, ("_timeToDestroy", 3f), ("_minTimeToCleansed", 1f), ("_maxTimeToCleansed", 1f), ("_spriteRenderer", cleanse));
            Add<SoulsEmitter>(O("Emitter"), ("_soulLvl0", soul));
            Add<LightController>(O("Glow"), ("_light", C<Light>("GlowLight")));
            Add<LightChanger>(O("Pulse"), ("_light", C<Light>("PulseLight")));
            Add<DancingFire>(O("Fire"), ("_light", C<Light>("FireLight")));
            var door = C<SpriteRenderer>("GateDoor");
            Add<WizardMainGate>(O("Gate"), ("_audioSource", C<AudioSource>("GateSpeaker")), ("_ramSound", Clip("ram")), ("_doorToRam", door.gameObject),
                ("_doorToRamSpriteRenderer", door), ("_roomToShake", O("Hall")), ("_ramInterval", 1f), ("_roomShakeDuration", 0.5f), ("_punchColor", Color.red));
            var basics = O("Basics").AddComponent<Basics>();
            (basics.cubeA, basics.cubeB) = (O("CubeA").transform, O("CubeB").transform);
            O("Seq").AddComponent<Sequences>().target = O("Target").transform;
        });
        // A local helper that reads a registered light's intensity by name.
        float L(string name) => G<Light>(name).intensity;
        var door = G<SpriteRenderer>("GateDoor");
        // Keeps a reference to the Played list, so later counts see each ram played after this
        // line.
        var rams = G<AudioSource>("GateSpeaker").Played;

        At(0.5f);
        Assert.InRange(S("BatFlyingToCamera").x, 2, 9);
        Assert.InRange(P("Shaking").magnitude, 0.01f, 1);
        Assert.NotEqual(Vector3.one, S("Chest"));
        // At one second both cubes are at (-2, 2), the pulse light is at 1.5, the floater is at y
        // -5 and the hull is at y 5. The dining cloud is 100 units from the origin on one side,
        // and it is on the other side at two seconds.
        At(1);
        Near(new Vector3(-2, 2), P("CubeA"));
        Near(new Vector3(-2, 2), P("CubeB"));
        Near(1.5f, L("PulseLight"));
        Near(-5, P("Float").y);
        Assert.Equal(5, P("Hull").y);
        var diningX = P("Dining").x;
        Near(100, Mathf.Abs(diningX));
        // Just after the first ram at _ramInterval 1, the door is red and punched and the hall is
        // shaken. Exactly one ram sound has played.
        At(1.08f);
        Assert.Equal(Color.red, door.color);
        Assert.NotEqual(Vector3.one, S("GateDoor"));
        Assert.NotEqual(Vector3.zero, P("Hall"));
        Assert.Single(rams);
        // By 1.3 seconds the ram effect is over, the bat is hidden, the chest scale is restored
        // and the cleansing soul keeps its alpha of 0.5 but has turned white.
        At(1.3f);
        Assert.Equal(Color.white, door.color);
        Assert.Equal(Vector3.one, S("GateDoor"));
        Hidden("BatFlyingToCamera");
        Assert.Equal(Vector3.one, S("Chest"));
        Assert.Equal(-2, P("UpDown").y);
        Assert.Equal(new Color(1, 1, 1, 0.5f), G<SpriteRenderer>("Cleanse").color);
        Near(-13, P("Cleanse").y, 0.1f);
        Near(new Vector3(10.2f, 0.56f), P("Fly"));
        // At two seconds the hall shake, which started at 1.08 and lasts 0.5 seconds, is over. The
        // sequence target is at (4, 2) with y scale 0.2 and a y angle of 135 degrees.
        At(2);
        Near(Vector3.zero, P("CubeA"));
        Near(1, L("PulseLight"));
        Near(0, P("Float").y);
        Near(5, P("SunStone").y);
        Assert.Equal(Vector3.zero, P("Hall"));
        Near(-diningX, P("Dining").x);
        Near(new Vector3(4, 2), P("Target"));
        Near(0.2f, S("Target").y);
        Near(135, _o["Target"].transform.eulerAngles.y);
        At(2.5f);
        // Disabling the ship resets the hull to y 0, and the hull must still be at 0 later.
        Set(false, "Ship");
        Assert.Equal(0, P("Hull").y);
        At(3);
        Assert.Equal(0, P("Hull").y);
        Near(1.5f, L("GlowLight"));
        At(3.5f);
        // Unity's overloaded bool conversion makes destroyed objects false, so this checks that
        // both souls were destroyed after _timeToDestroy of 3 seconds.
        Assert.True(!_o["Fly"] && !_o["Cleanse"]);
        Assert.NotNull(GameObject.Find("Soul(Clone)"));
        // With a ram every second, three rams have played by 3.5 seconds.
        Assert.Equal(3, rams.Count);
        // The cloud's x must be a whole number.
        Assert.Equal(Mathf.Round(P("Cloud").x), P("Cloud").x);
        Assert.InRange(P("Cloud").y, 25, 44);
        At(8.1f);
        Near(Vector3.zero, P("Target"));
        Near(Vector3.one, S("Target"));
        var flames = new HashSet<float>();
        // Samples the fire light every 25 frames up to frame 755. It must take more than five
        // distinct values, all between 0.8 and 1.5.
        while (World.Frame < 755)
        {
            World.Step(25);
            flames.Add(L("FireLight"));
        }
        Assert.True(flames.Count > 5 && flames.All(f => f >= 0.8f && f <= 1.5f));
        // Disabling the fire must set the light back to 0.8 at once, with no extra step.
        Set(false, "Fire");
        Assert.Equal(0.8f, L("FireLight"));
        Hidden("Dragon");
        Assert.Equal(-100, P("Dragon").x);
    }
}
