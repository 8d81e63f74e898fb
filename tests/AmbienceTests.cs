using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class AmbienceTests : GameTest
{
    readonly Dictionary<string, GameObject> _o = new Dictionary<string, GameObject>();

    GameObject O(string name, bool on = true)
    {
        var go = Obj(name);
        go.SetActive(on);
        return _o[name] = go;
    }

    T C<T>(string name, bool on = true) where T : Component => O(name, on).AddComponent<T>();

    bool On(string name) => _o[name].activeSelf;

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static string Sounds() => string.Join(",", GameObject.Find("Sound").GetComponent<AudioSource>().Played.Select(p => p.clip?.name));

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, was {actual}");

    static void Near(float expected, float actual, float tolerance = 0.01f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);

    public override void Dispose()
    {
        var thrown = World.Exceptions.ToList();
        base.Dispose();
        Assert.Empty(thrown);
    }

    static void At(float seconds) => World.Step((int)System.Math.Round(seconds / World.DeltaTime) - World.Frame);

    [Fact]
    public void J44_KnotRopeDragMovesKnotWithinThirtyAndSlidesBothRopes()
    {
        Scene(() =>
        {
            Obj("Camera", null, typeof(Camera)).GetComponent<Camera>().orthographicSize = 50;
            var knot = O("Knot");
            Add<KnotRope>(knot, ("horizontal", O("H").transform), ("vertical", O("V").transform));
            Clickable("Part", Vector3.zero, knot).AddComponent<KnotRopePart>();
        });
        World.PointAt(Vector3.zero);
        World.PressMouse();
        World.Step();
        World.PointAt(new Vector3(10, 5));
        World.Step();
        Near(new Vector3(10, 5), _o["Knot"].transform.position);
        World.PointAt(new Vector3(60, -5));
        World.Step();
        Near(new Vector3(30, -5), _o["Knot"].transform.position);
        Near(new Vector3(0, -5), _o["H"].transform.position);
        Near(new Vector3(30, 0), _o["V"].transform.position);
        World.ReleaseMouse();
        World.PointAt(Vector3.zero);
        World.Step(2);
        Near(new Vector3(30, -5), _o["Knot"].transform.position);
    }

    [Fact]
    public void J45_MirrorReversesHoleGemsAndRainbowStoneTakesSelectedGems()
    {
        var inGems = new GameObject[4];
        var outGems = new GameObject[4];
        Items items = null;
        Scene(() =>
        {
            Obj("Camera", null, typeof(Camera));
            Obj("Sound", null, typeof(SoundManager));
            items = Add<Items>(Obj("Items"));
            items.enabled = false;
            for (var i = 0; i < 4; i++)
            {
                inGems[i] = O("In" + i, i == 0);
                outGems[i] = O("Out" + i, false);
            }
            Add<MouseHole>(O("Hole"), ("inHoleGem", inGems), ("outHoleGem", outGems), ("topMirror", O("Mirror", false)));
            var pairType = typeof(RainbowStone).GetNestedType("ItemStoneGemPair", BindingFlags.NonPublic);
            var pairs = System.Array.CreateInstance(pairType, 2);
            for (var i = 0; i < 2; i++)
            {
                var pair = System.Activator.CreateInstance(pairType);
                World.Set(pair, "ItemGem", C<Item>("Gem" + i + "Item").gameObject);
                _o["Gem" + i + "Item"].GetComponent<Item>().enabled = false;
                World.Set(pair, "StoneGem", O("StoneGem" + i, false));
                pairs.SetValue(pair, i);
            }
            Add<RainbowStone>(Clickable("Stone", Vector3.zero), ("itemStoneGems", pairs), ("rainbowBridge", O("Bridge", false)), ("_rainbowSound", Clip("rainbow")));
        });
        World.Step();
        Assert.Equal(new[] { true, false, false, false }, outGems.Select(g => g.activeSelf));
        _o["Mirror"].SetActive(true);
        World.Step();
        Assert.Equal(new[] { false, false, false, true }, inGems.Select(g => g.activeSelf));
        Assert.Equal(new[] { true, false, false, false }, outGems.Select(g => g.activeSelf));

        for (var i = 0; i < 2; i++)
        {
            Assert.False(On("Bridge"));
            items.Selected = _o["Gem" + i + "Item"].GetComponent<Item>();
            World.Click(GameObject.Find("Stone"));
            Assert.True(On("StoneGem" + i));
            Assert.False(On("Gem" + i + "Item"));
        }
        Assert.True(On("Bridge"));
        Assert.Null(GameObject.Find("Stone"));
        Assert.Equal("rainbow", Sounds());
    }

    [Fact]
    public void J46_WingedKeyDropsAtTheLockAndChestCrushesAfterItsDelay()
    {
        WingedKeyAndLockLogic key = null;
        WingedChestCrushing crusher = null;
        Scene(() =>
        {
            Obj("Sound", null, typeof(SoundManager));
            key = Add<WingedKeyAndLockLogic>(O("Key"), ("_wingedKeyOnAir", O("Air")), ("_wingedKeyEscaping", O("Escaping", false)),
                ("_wingedKeyReturning", O("Returning", false)), ("_wingedKeyOnGround", O("Ground", false)),
                ("_wingedKeyOnGroundStuck", O("Stuck", false)), ("_lock", O("Lock", false)), ("_lockWithHoney", O("Honey", false)));
            crusher = Add<WingedChestCrushing>(O("Crusher"), ("_wingedChestPlaced", O("Chest")), ("_crushingDelay", 1f),
                ("_toEnable", new[] { O("Pieces", false) }), ("_crushSound", Clip("crush")));
        });
        key.Execute();
        Assert.True(On("Air"));
        _o["Lock"].SetActive(true);
        key.Execute();
        Assert.True(On("Ground"));
        Assert.False(On("Air"));
        _o["Returning"].SetActive(true);
        _o["Lock"].SetActive(false);
        _o["Honey"].SetActive(true);
        key.Execute();
        Assert.True(On("Stuck"));
        Assert.False(On("Returning"));

        crusher.TryCrushing();
        World.StepSeconds(0.9f);
        Assert.True(On("Chest"));
        World.StepSeconds(0.2f);
        Assert.False(On("Chest"));
        Assert.True(On("Pieces"));
        Assert.Equal("crush", Sounds());
    }

    [Fact]
    public void J47_BarrelBreaksInStagesEmeraldBreaksAndCoinFallsOnce()
    {
        BarrelBreakManager barrel = null;
        EmeraldBreakCounter emerald = null;
        EmeraldAchievementChecker checker = null;
        CoinFromCeilingManager coin = null;
        Scene(() =>
        {
            Obj("Sound", null, typeof(SoundManager));
            barrel = Add<BarrelBreakManager>(O("Barrel"), ("_barrel1", O("B1")), ("_barrel2", O("B2", false)), ("_barrel3", O("B3", false)),
                ("_barrel4", O("B4", false)), ("_barrel5", O("B5", false)), ("_hourglass", O("Hourglass")),
                ("_breaksmallSound", Clip("small")), ("_breakBigSound", Clip("big")), ("_breakTotalSound", Clip("total")));
            emerald = Add<EmeraldBreakCounter>(O("Emerald"), ("_hitsToBreak", 3), ("_touchedObj", O("Touched", false)),
                ("_brokeObj", O("Broke", false)), ("_hiddenDoor", O("Door", false)), ("_touchSound", Clip("touch")), ("_breakSound", Clip("break")));
            checker = Add<EmeraldAchievementChecker>(O("Checker"), ("_activeCondition", _o["Broke"]), ("_achievement", O("Achievement", false)));
            coin = Add<CoinFromCeilingManager>(O("Ceiling"), ("_coinAlreadyFell", O("Fell", false)), ("_coinFalling", O("Falling", false)));
        });
        for (var i = 0; i < 5; i++)
        {
            barrel.HitBarrel();
        }
        Assert.True(On("B5"));
        Assert.False(On("B4") || On("Hourglass"));
        for (var i = 0; i < 3; i++)
        {
            Assert.False(On("Door"));
            emerald.Touched();
        }
        Assert.True(On("Touched") && On("Broke") && On("Door"));
        checker.Check();
        Assert.True(On("Achievement"));
        Assert.Equal("small,small,big,total,touch,touch,break", Sounds());

        coin.AddShake(60);
        Assert.False(On("Falling"));
        coin.AddShake(60);
        Assert.True(On("Falling"));
        _o["Falling"].SetActive(false);
        coin.AddShake(100);
        Assert.False(On("Falling"));
    }

    [Fact]
    public void J48_DogWalksAndBarksAndAFallingStalactiteKillsItOnlyInRange()
    {
        StalactiteManager manager = null;
        Scene(() =>
        {
            Obj("Camera", null, typeof(Camera)).GetComponent<Camera>().orthographicSize = 50;
            Obj("Sound", null, typeof(SoundManager));
            var dog = Clickable("Dog", Vector3.zero);
            dog.AddComponent<FramesAnimator>();
            var d = Add<Dog>(dog, ("_barkSound", Clip("bark")), ("_rightX", 100f), ("_deadlyX", 35f), ("_deadlyDistance", 5f),
                ("_walkSpeed", 10f), ("_barkTime", 2f), ("_toEnableOnDeath", new[] { O("Bones", false) }), ("_dogCrushSound", Clip("crush")));
            var stalactite = O("Stalactite");
            var falling = O("Falling", false);
            Add<FallingStalactite>(falling, ("_stalactite", stalactite), ("_BreakingStalactite", O("Breaking", false)),
                ("_endStalactite", O("End", false)), ("_dog", d));
            manager = Add<StalactiteManager>(O("Manager"), ("_stalactite", stalactite), ("_shakingStalactite", falling),
                ("_BuildingStalactite", O("Building", false)), ("_dog", d));
        });
        var dogT = GameObject.Find("Dog").transform;
        World.StepSeconds(0.5f);
        Near(5, dogT.position.x);
        manager.StartFall();
        Assert.False(On("Stalactite"));
        World.StepSeconds(0.8f);
        Assert.True(On("Breaking"));
        manager.CheckDog();
        World.StepSeconds(2.1f);
        Assert.True(On("Building") && On("Stalactite") && dogT.gameObject.activeSelf);
        Assert.False(On("Falling") || On("Bones"));

        World.Click(dogT.gameObject);
        var x = dogT.position.x;
        Assert.InRange(x, 30, 40);
        manager.StartFall();
        World.StepSeconds(0.8f);
        Assert.Equal(x, dogT.position.x);
        Assert.False(dogT.gameObject.activeSelf);
        Assert.True(On("Bones") && On("End"));
        Assert.Equal("bark,crush", Sounds());
    }

    [Fact]
    public void J49_CoralBubblesRiseAndVanishAClickedOnePopsAndOneGoldBubble()
    {
        Coral coral = null;
        Scene(() =>
        {
            Obj("Camera", null, typeof(Camera)).GetComponent<Camera>().orthographicSize = 30;
            Obj("Sound", null, typeof(SoundManager));
            var pop = World.MakePrefab(() => new GameObject("Pop"));
            var bubble = World.MakePrefab(() =>
            {
                var b = new GameObject("Bubble", typeof(BoxCollider2D));
                Add<BubbleSmall>(b, ("_popEffectPrefab", pop), ("_popSound", Clip("pop")));
                return b;
            });
            var c = O("Coral");
            c.transform.position = new Vector3(0, -20);
            coral = Add<Coral>(c, ("_bubblePrefab", bubble), ("_height", 20f), ("_bubbleWithGoldCoin", O("Gold", false)),
                ("_bubbleWithGoldCoinTaken", O("Taken", false)));
        });
        coral.EmitBubbles();
        var count = coral.transform.childCount;
        Assert.InRange(count, 2, 7);
        World.Click(coral.transform.GetChild(0).gameObject);
        Assert.Equal(count - 1, coral.transform.childCount);
        Assert.NotNull(GameObject.Find("Pop(Clone)"));
        Assert.Equal("pop", Sounds());
        World.StepSeconds(1);
        Assert.All(Enumerable.Range(0, count - 1), i => Assert.True(coral.transform.GetChild(i).position.y > -10));
        World.StepSeconds(4.1f);
        Assert.Equal(0, coral.transform.childCount);

        coral.EmitBubbleWithGoldCoin();
        Assert.True(On("Gold"));
        _o["Gold"].SetActive(false);
        _o["Taken"].SetActive(true);
        coral.EmitBubbleWithGoldCoin();
        Assert.False(On("Gold"));
    }

    [Fact]
    public void J50_NoAirSendsThePlayerBackAndTheInfiniteDoorLoopsToItsReturnRoom()
    {
        CameraManager camera = null;
        Room shore = null, sea = null;
        Scene(() =>
        {
            var ui = Obj("Ui", null, typeof(SpriteRenderer), typeof(BoxCollider2D));
            ui.transform.position = new Vector3(500, 500);
            Add<ReturnToMenu>(ui, ("_spriteRenderer", ui.GetComponent<SpriteRenderer>()), ("_collider", ui.GetComponent<BoxCollider2D>()));
            Add<BackButton>(ui, ("_spriteRenderer", ui.GetComponent<SpriteRenderer>()), ("_collider", ui.GetComponent<BoxCollider2D>()));
            Obj("Sound", null, typeof(SoundManager));
            shore = Add<Room>(O("Shore"));
            sea = Add<Room>(O("Sea"), ("toEnable", new[] { O("Air", false) }));
            sea.transform.position = new Vector3(20, 0);
            var fake = Add<Room>(O("Fake"));
            fake.transform.position = new Vector3(40, 0);
            Add<NoAir>(_o["Air"], ("underWaterHeart", O("Heart", false)), ("airTime", 1f), ("returnTo", shore), ("_outOfWaterSound", Clip("gasp")));
            camera = Add<CameraManager>(Obj("Camera", null, typeof(Camera)), ("MoveSpeed", 40f), ("InitialRoom", shore),
                ("_bookUnlockedText", C<TextMeshProUGUI>("Book")));
            Add<InifniteDoor>(Clickable("Door", Vector3.zero), ("targetRoom", fake), ("returnRoom", sea), ("toActivate", O("Corridor", false)),
                ("toDisactivate", O("Wall")), ("_deactivateAtTrapEnd", O("Trap")), ("_activateAtTrapEnd", O("TrapEnd", false)));
        });
        World.Step();
        camera.MoveToRoom(sea);
        World.StepSeconds(0.6f);
        Assert.Equal(sea, camera.ActiveRoom);
        Assert.True(On("Air"));
        World.StepSeconds(1.1f);
        Assert.False(On("Air"));
        Assert.Equal("gasp", Sounds());
        World.StepSeconds(0.6f);
        Assert.Equal(shore, camera.ActiveRoom);

        _o["Heart"].SetActive(true);
        World.Click(GameObject.Find("Door"));
        Assert.True(On("Corridor"));
        Assert.False(On("Wall"));
        World.StepSeconds(1.2f);
        Assert.Equal(sea, camera.ActiveRoom);
        Near(new Vector3(19.9f, 0.1f), camera.transform.position);
        Assert.False(On("Trap"));
        Assert.True(On("TrapEnd"));
        World.StepSeconds(1.1f);
        Assert.True(On("Air"));
        Assert.Equal(sea, camera.ActiveRoom);
    }

    [Fact]
    public void J51_SwitchesAndMessagesEachShowTheirResult()
    {
        var speaker = (AudioSource)null;
        Scene(() =>
        {
            Obj("Camera", null, typeof(Camera));
            Obj("Sound", null, typeof(SoundManager));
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
            Add<TelescopeView>(Clickable("Lens", Vector3.zero), ("_scopeObject", O("Scope")));
            speaker = C<AudioSource>("Speaker");
            var call = new UnityEvent();
            call.AddListener(speaker.gameObject.AddComponent<LocalSoundGenerator>().PlaySound);
            var drum = Clickable("Drum", new Vector3(6, 0));
            drum.AddComponent<SpriteRenderer>();
            Add<Drum>(drum, ("_drumSound", Clip("drum")), ("call", call));
            Add<BatteringSoundInView>(O("Ram"), ("_audioSource", speaker), ("_batteringSound", Clip("ram")));
        });
        World.Step();
        _o["Totem"].GetComponent<MakeTotemAngry>().Execute();
        _o["Garden"].GetComponent<BirdInGardenManager>().Execute();
        _o["Escape"].GetComponent<BirdEscapeAndDropFeather>().Execute();
        _o["Entrance"].GetComponent<WizardEntranceCutscene>().Execute();
        _o["Warnings"].GetComponent<MouseWarningsGenerator>().Execute(true);
        _o["Genie"].GetComponent<GenieController>().ShowGenieMessage();
        _o["Map"].GetComponent<VisitedPercentsUpdate>().UpdatePercents();
        _o["Bees"].SetActive(true);
        _o["Unvisited"].SetActive(false);
        World.Step();
        Assert.True(On("Angry") && On("AngryMark") && On("Flying") && On("Feather") && On("Cutscene") && On("Hint") && On("CloseIcon") && On("SecretWarn"));
        Assert.False(On("Normal") || On("Standing") || On("Bird") || On("Perched") || On("FirstTime") || On("Warn"));
        Assert.Equal(_o["Escape"], Item.JustObtainedFrom);
        Assert.Equal("Flowers for honey!", _o["BeesText"].GetComponent<TextMeshPro>().text);
        Assert.Contains(_o["SecretWarn"].GetComponent<TextMeshPro>().text, new[] { "a", "b" });
        Assert.Contains(_o["GenieText"].GetComponent<TextMeshPro>().text, new[] { "x", "y" });
        Assert.Equal("70%", _o["Percents"].GetComponent<TextMeshPro>().text);
        _o["Genie"].GetComponent<GenieController>().DeleteGenieMessage();
        Assert.Equal("", _o["GenieText"].GetComponent<TextMeshPro>().text);
        _o["Understood"].SetActive(true);
        World.Step();
        Assert.False(On("Hint") || On("Tutorial"));

        _o["Scope"].transform.position = new Vector3(-1, -1);
        World.PointAt(new Vector3(1, 1));
        World.Step();
        Near(new Vector3(-0.8f, -0.8f), _o["Scope"].transform.position);
        World.Step(60);
        Near(new Vector3(1, 1), _o["Scope"].transform.position);
        World.PointAt(new Vector3(0, 4.5f));
        World.Step(10);
        Near(new Vector3(1, 1), _o["Scope"].transform.position);

        var drumObj = GameObject.Find("Drum");
        World.Click(drumObj);
        Assert.InRange(drumObj.transform.localScale.x, 1.01f, 1.2f);
        Assert.NotEqual(Color.white, drumObj.GetComponent<SpriteRenderer>().color);
        World.StepSeconds(0.2f);
        Assert.Equal(Vector3.one, drumObj.transform.localScale);
        Assert.Equal(Color.white, drumObj.GetComponent<SpriteRenderer>().color);
        _o["Ram"].GetComponent<BatteringSoundInView>().MakeSound();
        Assert.True(speaker.isPlaying);
        Assert.Equal("drum", Sounds());
        Assert.Equal("ram", speaker.Played[1].clip.name);
        Assert.Equal(0.25f, speaker.Played[1].volume);
    }

    [Fact]
    public void J52_AmbienceMovesScalesFadesAndFlickersThenStopsWhereItsCommentsSay()
    {
        var soul = World.MakePrefab(() => new GameObject("Soul"));
        Scene(() =>
        {
            foreach (var type in new[] { typeof(Cloud), typeof(Dragon), typeof(SunStone), typeof(Shaking), typeof(UpDown), typeof(BatFlyingToCamera), typeof(Chest) })
            {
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
        Vector3 P(string name) => _o[name].transform.localPosition;
        Vector3 S(string name) => _o[name].transform.localScale;
        float L(string name) => _o[name].GetComponent<Light>().intensity;
        var door = _o["GateDoor"].GetComponent<SpriteRenderer>();
        var rams = _o["GateSpeaker"].GetComponent<AudioSource>().Played;

        At(0.5f);
        Assert.InRange(S("BatFlyingToCamera").x, 2, 9);
        Assert.InRange(P("Shaking").magnitude, 0.01f, 1);
        Assert.NotEqual(Vector3.one, S("Chest"));
        Assert.InRange(P("Hull").y, 1, 4);
        At(0.76f);
        Assert.Equal(-1, P("UpDown").y);
        At(1);
        Near(new Vector3(-2, 2), P("CubeA"));
        Near(new Vector3(-2, 2), P("CubeB"));
        Near(1.5f, L("PulseLight"));
        Near(-5, P("Float").y);
        Assert.Equal(5, P("Hull").y);
        var diningX = P("Dining").x;
        Near(100, Mathf.Abs(diningX));
        At(1.08f);
        Assert.Equal(Color.red, door.color);
        Assert.NotEqual(Vector3.one, S("GateDoor"));
        Assert.NotEqual(Vector3.zero, P("Hall"));
        Assert.Single(rams);
        At(1.3f);
        Assert.Equal(Color.white, door.color);
        Assert.Equal(Vector3.one, S("GateDoor"));
        Assert.False(On("BatFlyingToCamera"));
        Near(10, S("BatFlyingToCamera").x);
        Assert.Equal(Vector3.one, S("Chest"));
        Assert.Equal(-2, P("UpDown").y);
        Assert.Equal(new Color(1, 1, 1, 0.5f), _o["Cleanse"].GetComponent<SpriteRenderer>().color);
        Near(-13, P("Cleanse").y, 0.1f);
        Assert.InRange(P("Fly").x, 10, 10.5f);
        Assert.InRange(P("Fly").y, 0.4f, 0.7f);
        Assert.InRange(L("GlowLight"), 0.1f, 1.4f);
        At(2);
        Near(Vector3.zero, P("CubeA"));
        Near(Vector3.zero, P("CubeB"));
        Near(1, L("PulseLight"));
        Near(0, P("Float").y);
        Near(5, P("SunStone").y);
        Assert.Equal(Vector3.zero, P("Hall"));
        Near(-diningX, P("Dining").x);
        Near(new Vector3(4, 2), P("Target"));
        Near(0.2f, S("Target").y);
        Near(135, _o["Target"].transform.eulerAngles.y);
        At(2.5f);
        _o["Ship"].SetActive(false);
        Assert.Equal(0, P("Hull").y);
        At(3);
        Assert.Equal(0, P("Hull").y);
        Near(1.5f, L("GlowLight"));
        At(3.5f);
        Assert.True(!_o["Fly"] && !_o["Cleanse"]);
        Assert.NotNull(GameObject.Find("Soul(Clone)"));
        Assert.Equal(3, rams.Count);
        Assert.Equal(Mathf.Round(P("Cloud").x), P("Cloud").x);
        Assert.InRange(P("Cloud").y, 25, 44);
        At(8.1f);
        Near(Vector3.zero, P("Target"));
        Near(Vector3.one, S("Target"));
        var flames = new HashSet<float>();
        while (World.Frame < 755)
        {
            World.Step(25);
            flames.Add(L("FireLight"));
        }
        Assert.True(flames.Count > 5 && flames.All(f => f >= 0.8f && f <= 1.5f));
        _o["Fire"].SetActive(false);
        Assert.Equal(0.8f, L("FireLight"));
        Assert.False(On("Dragon"));
        Assert.Equal(-100, P("Dragon").x);
    }
}
