/*
 * Plays each room mini-game through its public entry points or simulated clicks, then checks the
 * visible state, the sounds played and whether the camera lets the player move. Every scene starts
 * with Cam, which supplies the CameraManager with its text and book icon, plus the SoundManager
 * whose AudioSource records each played clip. Played, Upper and CanMove read those records back.
 * Prefabs made with World.MakePrefab are instantiated by the games. World.Seed is set just before
 * the random choice a test depends on, so shuffles, picks and bites repeat from run to run.
 * Objects the games switch on are mostly built inactive with Off, so becoming active is the signal
 * that is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class MiniGameTests : GameTest
{
    static GameObject Off(string name, GameObject parent = null, params Type[] types)
    {
        var go = Obj(name, parent, types);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Names are the prefix plus the index, e.g. Icon0, Icon1, Icon2.
    /// </summary>
    static GameObject[] Offs(string name, int n, GameObject parent = null) =>
        Enumerable.Range(0, n).Select(i => Off(name + i, parent)).ToArray();

    static AudioClip[] Clips(int n) => Enumerable.Range(0, n).Select(_ => new AudioClip()).ToArray();

    /// <summary>Camera, CameraManager on a start room (menu and back buttons off-screen), SoundManager.</summary>
    static void Cam()
    {
        // The camera carries a TextMeshProUGUI, which CameraManager uses as its upper text and
        // Upper reads.
        var cam = Obj("Camera", null, typeof(Camera), typeof(TextMeshProUGUI));
        // The menu and back buttons sit at y 999, far from every object near the origin, so test
        // clicks never hit them. Both components share one renderer and one collider.
        var ui = Clickable("Buttons", new Vector3(0, 999, 0));
        var parts = new (string, object)[] { ("_spriteRenderer", ui.AddComponent<SpriteRenderer>()), ("_collider", ui.GetComponent<BoxCollider2D>()) };
        Add<ReturnToMenu>(ui, parts);
        Add<BackButton>(ui, parts);
        // The initial room is a Room on the camera object itself; the book icon starts hidden so
        // the unlock can show it.
        Add<CameraManager>(cam, ("InitialRoom", Add<Room>(cam)), ("_bookUnlockedText", cam.GetComponent<TextMeshProUGUI>()), ("_bookIcon", Off("BookIcon")));
        Obj("Sound", null, typeof(SoundManager));
    }

    static bool CanMove => CameraManager.Instance.IsMovementEnabled;
    static string Upper => CameraManager.Instance.GetComponent<TextMeshProUGUI>().text;
    static List<(AudioClip clip, float volume)> Played => GameObject.Find("Sound").GetComponent<AudioSource>().Played;
    /// <summary>
    /// Index of the first active face, or -1 when none is shown.
    /// </summary>
    static int Shown(GameObject[] faces) => Array.FindIndex(faces, f => f.activeSelf);

    [Fact]
    public void J27_DartsThrowsScoreKeepsBestAndCollectingResets()
    {
        // Maps the layer name to 8 so the dart's mask matches BoomCollider's layer.
        LayerMask.Layers["DartsTargetLayer"] = 8;
        var dust = World.MakePrefab(() => Obj("Dust", null, typeof(SpriteRenderer)));
        DartsGameManager darts = null;
        GameObject button = null, target = null;
        GameObject[] onTarget = null, icons = null, ach = null;
        Scene(() =>
        {
            Cam();
            Clickable("BoomCollider", Vector3.zero).layer = 8;
            Clickable("RedCollider", Vector3.zero); // on another layer: never scores
            // The throw button sits at (6, -4) with size 1, clear of the colliders at the origin.
            button = Clickable("Throw", new Vector3(6, -4, 0), null, 1);
            target = Obj("Target", null, typeof(SpriteRenderer));
            darts = Add<DartsGameManager>(Obj("Darts"), ("_xTargetLimit", 1f), ("_yTargetLimit", 1f), ("_dartIcons", icons = Offs("Icon", 3)),
                ("_dartsOnTarget", onTarget = Offs("Dart", 3)), ("_throwButton", button), ("_buttonSpriteRenderer", button.AddComponent<SpriteRenderer>()),
                ("_target", target), ("_targetSpriteRenderer", target.GetComponent<SpriteRenderer>()), ("_dustPrefab", dust),
                ("_scoreText", Obj("Score").AddComponent<TextMeshPro>()), ("_bestScoreText", Obj("Best").AddComponent<TextMeshPro>()),
                ("_achievement500", (ach = Offs("A", 3))[0]), ("_achievement2500", ach[1]), ("_achievement5000", ach[2]));
        });
        string Text(string name) => GameObject.Find(name).GetComponent<TextMeshPro>().text;
        // Holding the mouse for 0.5 s shows the target marker white; releasing throws and clears
        // it.
        void Throw()
        {
            World.PointAt(button.transform.position);
            World.PressMouse();
            darts.ButtonPressed(); // the throw button's press
            World.StepSeconds(0.5f);
            Assert.Equal(Color.white, target.GetComponent<SpriteRenderer>().color);
            World.ReleaseMouse();
            World.Step();
            Assert.Equal(Color.clear, target.GetComponent<SpriteRenderer>().color);
        }
        World.Step();
        // A throw that lands on layer 8 scores 1000 and spawns dust.
        Throw();
        Assert.Equal("Score: 1000", Text("Score"));
        Assert.NotNull(GameObject.Find("Dust(Clone)"));
        Throw();
        Throw();
        // Three throws reach 3000. The 500 and 2500 achievements are on but 5000 is not, and with
        // every dart on the board the button and icons hide.
        Assert.Equal("Score: 3000", Text("Score"));
        Assert.Equal("Best: 3000", Text("Best"));
        Assert.Equal(new[] { true, true, false }, ach.Select(a => a.activeSelf));
        Assert.True(onTarget.All(d => d.activeSelf) && !button.activeSelf && icons.All(i => !i.activeSelf));

        Throw(); // no dart left: only the marker hides
        Assert.Equal("Score: 3000", Text("Score"));
        foreach (var dart in onTarget)
        {
            dart.SetActive(false); // each dart clicked off the board
        }
        // Once every dart is off the board, CollectDart resets the score to 0, keeps the best, and
        // brings back the button and icons.
        darts.CollectDart();
        Assert.Equal("Score: 0", Text("Score"));
        Assert.Equal("Best: 3000", Text("Best"));
        Assert.True(button.activeSelf && icons.All(i => i.activeSelf));
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J28_BookwormMemoryMissGoesBackMatchesStayAllMatchedParty()
    {
        // Each worm has four state children, each with a glasses sprite. RedColor and OrangeColor
        // (yellow here) are the tints expected on matched glasses.
        var worm = World.MakePrefab(() =>
        {
            var w = Obj("Worm");
            var parts = new List<(string, object)> { ("RedColor", Color.red), ("OrangeColor", Color.yellow) };
            foreach (var n in new[] { "OutAnim", "Idle", "InAnim", "Party" })
            {
                parts.Add((n, Off(n, w)));
                parts.Add(("Glasses" + n, Off("Glasses" + n, w, typeof(SpriteRenderer))));
            }
            Add<DeactivateAfterTime>(w.transform.Find("InAnim").gameObject, ("_seconds", 0.5f)); // the way-in animation ends
            Add<Bookworm>(w, parts.ToArray());
            return w;
        });
        GameObject achievement = null;
        Scene(() =>
        {
            Cam();
            var game = Obj("Memory");
            for (var i = 0; i < 4; i++)
            {
                // Four holes 2 apart with size 1.5, so their boxes do not overlap.
                Add<BookwormHole>(Clickable("Hole" + i, new Vector3(-3 + 2 * i, 0, 0), game, 1.5f), ("_wormPrefab", worm));
            }
            Add<MemoryGame>(game, ("_achievement", achievement = Off("Achievement")));
        });
        // Seeding right before ResetGame fixes which worm type each hole gets.
        World.Seed(3);
        MemoryGame.Instance.ResetGame(); // as the room's activation does
        var holes = MemoryGame.Instance.GetComponentsInChildren<BookwormHole>();
        bool Is(BookwormHole h, string state) => h.Worm.transform.Find(state).gameObject.activeSelf;
        void Pick(BookwormHole h)
        {
            World.Click(h.gameObject);
            World.StepSeconds(1);
        }
        var a = holes[0];
        // A hole whose worm differs from a's, so the pair is a miss.
        var b = holes.First(h => h.Worm.Type != a.Worm.Type);
        World.Click(a.gameObject);
        World.Click(b.gameObject); // busy: ignored
        // The click on b while a is still coming out is ignored.
        Assert.True(b.Worm.IsInsideHole());
        World.StepSeconds(1);
        // Picking b after a is a miss: both worms play their way-in animation, and a second later
        // both are inside.
        Pick(b);
        Assert.True(Is(a, "InAnim") && Is(b, "InAnim"));
        World.StepSeconds(1);
        Assert.True(a.Worm.IsInsideHole() && b.Worm.IsInsideHole());
        // a is picked alone and ResetGame then drops it. c, although it differs from a, counts as
        // a first pick and stays out without going back in.
        Pick(a);
        MemoryGame.Instance.ResetGame(); // leaving the room and coming back forgets the pick
        var c = holes.First(h => h.Worm.Type != a.Worm.Type);
        Pick(c);
        Assert.True(!c.Worm.IsInsideHole() && !Is(c, "InAnim"));
        MemoryGame.Instance.ResetGame();

        // Holes grouped by type form pairs. Picking both of a pair keeps them out, idle or
        // partying, with glasses tinted red for RED and yellow for the other type.
        foreach (var pair in holes.GroupBy(h => h.Worm.Type))
        {
            Pick(pair.First());
            Pick(pair.Last());
            Assert.True(pair.All(h => Is(h, "Idle") || Is(h, "Party")));
            var tint = pair.Key == Bookworm.BookwormType.RED ? Color.red : Color.yellow;
            Assert.Equal(tint, pair.First().Worm.transform.Find("GlassesIdle").GetComponent<SpriteRenderer>().color);
        }
        // With every pair matched, all worms party and the achievement is enabled.
        Assert.True(holes.All(h => Is(h, "Party")) && achievement.activeSelf);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J29_SimonSnakesSongWrongNoteNewSongThenSolved()
    {
        var notes = Clips(4);
        var solved = new AudioClip();
        SimonSnakeGame simon = null;
        GameObject door = null;
        GameObject[] idle = null, angry = null;
        Scene(() =>
        {
            Cam();
            idle = Offs("Idle", 4);
            Array.ForEach(idle, s => s.SetActive(true));
            // A song is four notes drawn from the four clips; Idle and Angry hold one snake per
            // note.
            simon = Add<SimonSnakeGame>(Obj("Snakes"), ("songLength", 4), ("IdleSnake", idle), ("AngrySnake", angry = Offs("Angry", 4)),
                ("NotesSounds", notes), ("SolvedSound", solved), ("WrongSound", new AudioClip()), ("toEnable", new[] { door = Off("Door") }));
        });
        // Waits through the song: at 2.1 s one snake is angry and movement is locked; 5 s later
        // all are idle and movement is back. Returns the last four played clips as note indices in
        // a digit string, e.g. "3102".
        string Listen()
        {
            World.StepSeconds(2.1f);
            Assert.False(CanMove);
            Assert.Single(angry, s => s.activeSelf); // the first note's snake
            World.StepSeconds(5);
            Assert.True(CanMove && idle.All(s => s.activeSelf) && angry.All(s => !s.activeSelf));
            return string.Concat(Played.Skip(Played.Count - 4).Select(p => Array.IndexOf(notes, p.clip)));
        }
        World.Step();
        simon.NotePlayed("2"); // the first press plays the song
        var song = Listen();
        // Plays the note after the song's first, wrapping modulo 4 (a first note 3 gives 0), so
        // the press is surely wrong and a new song plays.
        simon.NotePlayed(((song[0] - '0' + 1) % 4).ToString());
        song = Listen();
        // The door stays shut through every note but the last, which enables it and plays the
        // solved sound.
        foreach (var note in song)
        {
            Assert.False(door.activeSelf);
            simon.NotePlayed(note.ToString());
        }
        Assert.True(door.activeSelf);
        Assert.Equal(solved, Played.Last().clip);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J30_GlassesShuffleWrongGlassResetsInOrderSolves()
    {
        GlassesGame game = null;
        GameObject[] blacks = null;
        GameObject clue = null;
        // Three glasses on slots at x -30, 0 and 30, all at y -12.
        var glasses = new Transform[3];
        Scene(() =>
        {
            Cam();
            for (var i = 0; i < 3; i++)
            {
                glasses[i] = Obj("Glass" + i, null, typeof(SpriteRenderer)).transform;
                glasses[i].localPosition = new Vector3(-30 + 30 * i, -12, 0);
            }
            var done = Off("Done");
            game = Add<GlassesGame>(Obj("Glasses"), ("_glasses", glasses), ("_glassesBlacks", blacks = Offs("Black", 3)),
                ("_toEnableWhenSolved", new[] { clue = Off("Clue"), done }), ("_doneIndicator", done));
        });
        // Clicking glass 1 starts a round. At 1 s every black shows and movement is locked. After
        // 7.6 s in total movement returns and the glasses again fill the three slots, in some
        // order, at y -12.
        void Shuffle()
        {
            game.GlassClicked(1);
            World.StepSeconds(1);
            Assert.True(blacks.All(b => b.activeSelf) && !CanMove);
            World.StepSeconds(6.6f);
            Assert.True(CanMove);
            Assert.Equal(new[] { -30f, 0, 30 }, glasses.Select(g => (float)Math.Round(g.localPosition.x, 3)).OrderBy(x => x));
            Assert.All(glasses, g => Assert.Equal(-12, g.localPosition.y, 3));
        }
        World.Step();
        // The seed fixes the shuffle so the glasses end up in a different order.
        World.Seed(4);
        Shuffle();
        Assert.NotEqual(new[] { -30f, 0, 30 }, glasses.Select(g => g.localPosition.x)); // seeded: the glasses moved
        // Glass 2 as the first pick is wrong: the blacks hide and the clue stays off.
        game.GlassClicked(2);
        Assert.True(blacks.All(b => !b.activeSelf) && !clue.activeSelf);
        Shuffle();
        // After a new shuffle, clicking 0, 1, 2 in order solves it: the blacks are hidden and the
        // clue is on.
        for (var i = 0; i < 3; i++)
        {
            game.GlassClicked(i);
        }
        Assert.True(blacks.All(b => !b.activeSelf) && clue.activeSelf);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J31_FishingCatchesCountsAndAquariumTrashRemoves()
    {
        var kinds = new[] { "Carp", "Eel", "Perch", "Pike", "Trout" };
        var prefabs = kinds.Select(n => World.MakePrefab(() =>
        {
            var f = Obj(n, null, typeof(SpriteRenderer), typeof(BoxCollider2D));
            Add<Fish>(f, ("Name", n), ("_xMin", -3f), ("_xMax", 3f), ("_yMin", -2f), ("_yMax", 2f));
            return f;
        })).ToArray();
        // Four of the five kinds are marked caught before the scene loads, so the aquarium starts
        // at 4 and catching the Pike makes 5.
        foreach (var n in kinds.Where(n => n != "Pike"))
        {
            PlayerPrefs.SetInt(n, 1); // caught in earlier play
        }
        Fishing rod = null;
        Aquarium aquarium = null;
        GameObject idle = null, shaking = null, caught = null, missed = null, glow = null, ach5 = null;
        Scene(() =>
        {
            Cam();
            var go = Obj("Rod");
            rod = Add<Fishing>(go, ("_waitingTimePerFish", 0.2f), ("_fishingRodFishing", idle = Obj("Idle", go)), ("_fishingRodShaking", shaking = Off("Shaking", go)),
                ("_fishingRodCatchAnim", caught = Off("Caught", go)), ("_fishingRodNotCatchAnim", missed = Off("Missed", go)),
                ("_prizeSign", Off("Sign")), ("_aquariumGlow", glow = Off("Glow")));
            aquarium = Add<Aquarium>(Obj("Aquarium"), ("FishPrefabs", prefabs), ("_achievment5Fish", ach5 = Off("A5")),
                ("_achievment10Fish", Off("A10")), ("_achievment15Fish", Off("A15")));
            Add<Trash>(Clickable("Trash", new Vector3(6, -3, -1), null, 2));
        });
        World.Seed(3); // the bite is a Pike
        World.Step();
        rod.Pull(); // too early: the rod is idle
        // The early pull plays the miss animation and leaves the count at 4.
        Assert.True(missed.activeSelf && !idle.activeSelf);
        Assert.Equal(4, aquarium.GetNumberOfFish());
        missed.SetActive(false); // the miss animation ends with the rod back in the water
        idle.SetActive(true);
        World.StepSeconds(1.05f); // bites within 0.2 s per fish plus one; shakes for at least 1 s
        Assert.True(shaking.activeSelf);
        rod.Pull();
        // Pulling while the rod shakes catches the fish; reaching 5 turns on the 5-fish
        // achievement.
        Assert.True(caught.activeSelf && !shaking.activeSelf);
        Assert.Equal(5, aquarium.GetNumberOfFish());
        Assert.True(ach5.activeSelf);
        rod.FishPrize(1); // the catch animation's end
        Assert.Equal("You Caught a <color=red>Pike</color>!", Upper);
        // After 1.6 s the aquarium glow is on, and the caught fish is not spawned as a loose
        // object.
        World.StepSeconds(1.6f);
        Assert.True(glow.activeSelf);
        Assert.Null(GameObject.Find("Pike(Clone)"));

        aquarium.Activate(); // entering the aquarium room
        World.Step();
        // Activating the aquarium makes one child per caught fish, 5.
        Assert.Equal(5, aquarium.transform.childCount);
        // Dragging the third fish onto the trash at (6, -3) and releasing removes it from the
        // children and from the count.
        World.PointAt(aquarium.transform.GetChild(2).position);
        World.PressMouse();
        World.Step();
        World.PointAt(new Vector3(6, -3, 0));
        World.Step();
        World.ReleaseMouse();
        World.Step();
        Assert.Equal(4, aquarium.transform.childCount);
        Assert.Equal(4, aquarium.GetNumberOfFish());
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J32_LuckReelsStopInTurnPrizeOnceDiceNeedLuck()
    {
        var prizeSound = new AudioClip();
        LuckMachine machine = null;
        LuckGame dice = null;
        GameObject roll1 = null, roll2 = null, prize = null, luck = null, diceWon = null;
        GameObject[][] reels = null;
        GameObject[] mine = null, theirs = null;
        Scene(() =>
        {
            Cam();
            // Three reels, each with seven faces; Shown gives the face each reel stopped on.
            reels = new[] { Offs("A", 7), Offs("B", 7), Offs("C", 7) };
            machine = Add<LuckMachine>(Obj("Machine"), ("_roll1", roll1 = Off("Roll1")), ("_roll2", roll2 = Off("Roll2")), ("_roll3", Off("Roll3")),
                ("_results1", reels[0]), ("_results2", reels[1]), ("_results3", reels[2]), ("_isWonThePrizeState", Off("Won")),
                ("toEnable", new[] { prize = Off("Prize") }), ("_resultsSounds", Clips(7)), ("sound", prizeSound));
            var player = Obj("PlayerDie");
            var enemy = Obj("EnemyDie");
            mine = Offs("P", 7, player);
            theirs = Offs("E", 7, enemy);
            dice = Add<LuckGame>(Obj("Dice"), ("hasLuck", luck = Off("Luck")), ("playerDice", new[] { player }), ("enemyDice", new[] { enemy }),
                ("toEnable", new[] { diceWon = Off("DiceWon") }));
        });
        int[] Reels() => reels.Select(Shown).ToArray();
        World.Step();
        // A roll without the win flag: reel one has stopped by 2.1 s while reel two still turns
        // and movement is locked. By 4.1 s the three faces are not all equal and there is no
        // prize.
        machine.Roll(false);
        World.StepSeconds(2.1f);
        Assert.True(!roll1.activeSelf && roll2.activeSelf && !CanMove);
        World.StepSeconds(2);
        Assert.NotEqual(1, Reels().Distinct().Count());
        Assert.True(!prize.activeSelf && CanMove);

        // Two winning rolls both stop every reel on face 0 and show the prize, yet the prize sound
        // is played only once.
        for (var i = 0; i < 2; i++)
        {
            machine.Roll(true);
            World.StepSeconds(4.6f);
            Assert.Equal(new[] { 0, 0, 0 }, Reels());
            Assert.True(prize.activeSelf && CanMove);
        }
        Assert.Single(Played, p => p.clip == prizeSound);

        // Without luck the player's die lands on face 1 to 5 and the enemy's on 5, so there is no
        // win. With the luck object active the player gets 6 and wins.
        dice.RollTheDice();
        World.StepSeconds(3.1f);
        Assert.InRange(Shown(mine), 1, 5);
        Assert.Equal(5, Shown(theirs));
        Assert.False(diceWon.activeSelf);
        luck.SetActive(true);
        dice.RollTheDice();
        World.StepSeconds(3.1f);
        Assert.Equal(6, Shown(mine));
        Assert.True(diceWon.activeSelf && CanMove);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J33_KnockingDoorAnswersOneTwoThreeWrongCountStartsOver()
    {
        var knock = new AudioClip();
        var solved = new AudioClip();
        GameObject door = null, helper = null, open = null;
        Scene(() =>
        {
            Cam();
            door = Clickable("Door", Vector3.zero);
            helper = Obj("Helper", door, typeof(SpriteRenderer));
            Add<KnockingDoor>(door, ("_knockSound", knock), ("_solvedSound", solved), ("_punchDoorHelper", helper), ("_isKnockingDoorActive", Obj("Active")),
                ("_punchDoorHelperSpriteRenderer", helper.GetComponent<SpriteRenderer>()), ("_punchColor", Color.red), ("_toEnable", new[] { open = Off("Open") }));
        });
        // Counts every play of the knock clip across the test.
        int DoorKnocks() => Played.Count(p => p.clip == knock);
        // Clicks the door the given number of times, then waits 2 s for the door's reply.
        void Answer(int knocks)
        {
            for (var i = 0; i < knocks; i++)
            {
                World.Click(door);
            }
            World.StepSeconds(2);
        }
        World.Step();
        Answer(1);
        // The helper's scale is back to one after the punch effect.
        Assert.Equal(2, DoorKnocks()); // right: the door knocks the next count
        Assert.Equal(Vector3.one, helper.transform.localScale);
        Answer(1);
        Assert.Equal(3, DoorKnocks()); // wrong: back to one knock
        // Starting over from one knock, the answers one, two and three are given, and the third
        // opens the door.
        Answer(1);
        Answer(2);
        Assert.False(open.activeSelf);
        Answer(3);
        Assert.True(open.activeSelf);
        Assert.Equal(solved, Played.Last().clip);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J34_LibraryBooksAlikeSolveOnceBookmarkFairyUnlocksBook()
    {
        var dust = World.MakePrefab(() => Obj("Dust", null, typeof(SpriteRenderer)));
        // The fairy prefab is registered as a resource named KnowledgeFairy, so the bookmark can
        // load it by that name.
        World.AddResource("KnowledgeFairy", World.MakePrefab(() =>
        {
            var f = Obj("KnowledgeFairy");
            Add<KnowledgeFairy>(f, ("_dustPrefab", dust));
            return f;
        }));
        GameObject[] books = null;
        GameObject inBook = null, outBook = null, passage = null, mark = null, book = null;
        Scene(() =>
        {
            Cam();
            // Only the first target book starts out pulled; the second is enabled below.
            books = new[] { Obj("Book0"), Off("Book1") };
            Add<Library>(Obj("Library"), ("targetBooks", books), ("inBooks", new[] { inBook = Off("In") }), ("outBooks", new[] { outBook = Obj("Out") }),
                ("toEnable", new[] { passage = Off("Passage") }));
            mark = Clickable("Bookmark", new Vector3(-3, 0, 0));
            book = Clickable("Book", new Vector3(3, 0, 0));
            book.SetActive(false);
            Add<PickupBookmark>(mark.AddComponent<SpriteRenderer>().gameObject, ("_book", Add<LibraryBook>(book, ("Name", "Runes"))));
        });
        World.Step();
        books[1].SetActive(true); // the player's click pulls the second book out too
        // At 0.8 s the book animation is running and movement is locked; by 1.6 s the passage is
        // open and movement returns.
        World.StepSeconds(0.8f);
        Assert.True(inBook.activeSelf && !outBook.activeSelf && !CanMove);
        World.StepSeconds(0.8f);
        Assert.True(passage.activeSelf && CanMove);
        // Pushing the books back in afterwards does not send the finished event again.
        books[0].SetActive(false);
        World.Step();
        books[1].SetActive(false);
        World.Step();
        Assert.Single(GameAnalyticsSDK.GameAnalytics.Events, e => e == "design:Game:LibraryMiniGame:Finished");

        // The first click wakes the fairy, hides the bookmark's sprite and locks movement.
        World.Click(mark);
        World.Click(mark); // locked: ignored
        Assert.Equal("你唤醒了一个 <color=yellow>知识仙女</color>!", Upper);
        Assert.False(mark.GetComponent<SpriteRenderer>().enabled || CanMove);
        // Exactly one fairy is spawned, at the scene root.
        var fairy = Assert.Single(UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects(), g => g.name == "KnowledgeFairy(Clone)");
        // By 1.9 s the fairy has flown above y 19 and left dust; by 3 s movement is back.
        World.StepSeconds(1.9f);
        Assert.True(fairy.transform.position.y > 19);
        Assert.NotNull(GameObject.Find("Dust(Clone)"));
        World.StepSeconds(1.1f);
        Assert.True(CanMove);
        World.Click(mark); // hidden: ignored
        // Two seconds later the book is unlocked: the book icon shows, the fairy is destroyed, the
        // book appears and the bookmark is hidden.
        World.StepSeconds(2);
        Assert.Contains("未上锁", Upper);
        Assert.True(GameObject.Find("BookIcon") && !fairy && book.activeSelf && !mark.activeSelf && CanMove);
        // Clicking the unlocked book shows its Name in red in the upper text.
        World.Click(book);
        Assert.Equal("<color=red>Runes</color>", Upper);
        Assert.Empty(World.Exceptions);
    }
}
