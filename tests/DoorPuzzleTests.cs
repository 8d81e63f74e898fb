/*
 * Exercises the door puzzles end to end: tablet lamp buttons, a dragged torch, the snake lever and
 * bells, scribble drawing with a paper checker, a timed note riddle, a ghost song and a
 * page-turning book. Each test builds its objects inside a Scene callback, often starting from
 * Core for the camera, buttons and sound. It then drives input and frames through World and checks
 * object activity, the camera's active room, analytics event names and played sounds. Objects
 * created inactive with Off are the ones the puzzle code is expected to reveal later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class DoorPuzzleTests : GameTest
{
    /// <summary>
    /// Analytics event names recorded during the test; assertions search for design event strings
    /// or count how often one occurs.
    /// </summary>
    static List<string> Events => GameAnalyticsSDK.GameAnalytics.Events;

    /// <summary>
    /// Looks up the object named "Sound" on every access, so any scene that creates an object with
    /// that name works, even without Core, as J39 shows. Tests count its Played entries.
    /// </summary>
    static AudioSource Sound => GameObject.Find("Sound").GetComponent<AudioSource>();

    /// <summary>
    /// Camera manager singleton; tests read ActiveRoom and IsMovementEnabled from it after steps
    /// run.
    /// </summary>
    static CameraManager Cam => CameraManager.Instance;

    /// <summary>Camera with CameraManager, back and menu buttons, sound, and the start room.</summary>
    static void Core()
    {
        // The start room sits at x = 0 and becomes the initial room, while puzzle target rooms are
        // placed at x = 20 so that a camera move to them is detectable.
        var room = RoomAt("Start", 0);
        var cam = Obj("Camera", null, typeof(Camera));
        // The upper text component is created as a child of the camera and passed in as the
        // book-unlocked text.
        Add<CameraManager>(cam, ("InitialRoom", room), ("_bookUnlockedText", Obj("Upper", cam, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()));
        // Back and menu buttons sit in the top corners, each wired to its own sprite renderer and
        // collider.
        var back = Clickable("Back", new Vector3(-8, 4.5f, 0), null, 0.5f);
        Add<BackButton>(back, ("_spriteRenderer", back.AddComponent<SpriteRenderer>()), ("_collider", back.GetComponent<BoxCollider2D>()));
        var menu = Clickable("Menu", new Vector3(8, 4.5f, 0), null, 0.5f);
        Add<ReturnToMenu>(menu, ("_spriteRenderer", menu.AddComponent<SpriteRenderer>()), ("_collider", menu.GetComponent<BoxCollider2D>()));
        // Named "Sound" so that the Sound property above can find it.
        Obj("Sound", null, typeof(SoundManager));
    }

    static Room RoomAt(string name, float x)
    {
        // Rooms lie along the x axis at y = 0.
        var room = Obj(name).AddComponent<Room>();
        room.transform.position = new Vector3(x, 0, 0);
        return room;
    }

    static GameObject Off(string name, GameObject parent = null)
    {
        var go = Obj(name, parent);
        // GameObject.Find skips inactive objects, so a later Assert.True(GameObject.Find(name))
        // proves the code under test activated it.
        go.SetActive(false);
        return go;
    }

    /// <summary>Moves the held pointer to a world point over a few frames.</summary>
    static void DragTo(Vector3 to)
    {
        // Starts from wherever the pointer currently is, converted to world space, so it continues
        // a drag begun with Grab.
        var from = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Four frames at fractions 0.25, 0.5, 0.75 and 1, so the last point is exactly the target.
        // For example, going from (-4,-1) to (0,-1) visits x = -3, -2, -1 and 0, and drag handlers
        // see each point.
        for (var i = 1; i <= 4; i++)
        {
            World.PointAt(Vector3.Lerp(from, to, i / 4f));
            World.Step();
        }
    }

    [Fact]
    public void J35_TabletButtonsTogglePairsAndAllOnFinishes()
    {
        Room target = null;
        GameObject game = null, reward = null;
        // Holds each lamp's "On" child so the test can read lamp states directly.
        var ons = new GameObject[2];
        Scene(() =>
        {
            Core();
            target = RoomAt("Door", 20);
            game = Obj("Tablet");
            var lamps = new Transform[2];
            for (var i = 0; i < 2; i++)
            {
                // Buttons are placed at x = -3 and x = 3 (-3 + 6i) under the tablet.
                var button = Clickable("Button" + i, new Vector3(-3 + 6 * i, 0, 0), game, 2);
                lamps[i] = Obj("Lamp", button).transform;
                Obj("Off", lamps[i].gameObject);
                ons[i] = Off("On", lamps[i].gameObject);
                // The animator starts disabled; the test later expects the finish sequence to
                // enable it.
                ons[i].AddComponent<FramesAnimator>().enabled = false;
            }
            // Lamp 1 begins lit: its Off child (child 0) is hidden and its On child shown, so the
            // start state is lamp 0 off and lamp 1 on.
            lamps[1].GetChild(0).gameObject.SetActive(false);
            ons[1].SetActive(true);
            // Button0 toggles both lamps, while Button1 toggles only its own lamp.
            Add<TabletButton>(lamps[0].parent.gameObject, ("toggles", lamps));
            Add<TabletButton>(lamps[1].parent.gameObject, ("toggles", new[] { lamps[1] }));
            reward = Off("Reward");
            Add<TabletMiniGame>(game, ("OnButtons", ons), ("toEnable", new[] { reward }), ("targetRoom", target), ("resetButton", Obj("Reset")));
        });
        // Button0 flips both lamps, giving lamp 0 on and lamp 1 off. Since the lamps are not all
        // on, no Finished event may appear even after 2 seconds.
        World.Click(GameObject.Find("Button0"));
        Assert.True(ons[0].activeSelf);
        Assert.False(ons[1].activeSelf);
        World.StepSeconds(2);
        Assert.DoesNotContain("design:Game:DoorMiniGame:Finished", Events);

        // Button1 now lights lamp 1, so both are on. The test expects the lamp animation to run
        // and the camera to lock, then after 1.6 s the camera should be in the target room, with
        // the tablet hidden and the reward shown.
        World.Click(GameObject.Find("Button1"));
        Assert.True(ons[0].GetComponent<FramesAnimator>().enabled);
        Assert.False(Cam.IsMovementEnabled);
        World.StepSeconds(1.6f);
        Assert.Equal(target, Cam.ActiveRoom);
        Assert.False(game.activeSelf);
        Assert.True(reward.activeSelf);
        Assert.Contains("design:Game:DoorMiniGame:Finished", Events);
        Assert.Empty(World.Exceptions);
    }

    static Room TorchScene()
    {
        Room back = null;
        Scene(() =>
        {
            Core();
            // The room the torch returns the camera to once it is lit.
            back = RoomAt("Tower", 20);
            var torch = Clickable("Torch", new Vector3(-4, -1, 0), null, 1);
            // The flame is a trigger child one unit above the torch, so it leads the torch when
            // the torch is dragged.
            var flame = Clickable("Flame", new Vector3(-4, 0, 0), torch, 0.5f);
            flame.GetComponent<BoxCollider2D>().isTrigger = true;
            // Water sits above the torch's path at (0,3); Final sits at (5,0).
            Clickable("Water", new Vector3(0, 3, 0), null, 2);
            Clickable("Final", new Vector3(5, 0, 0), null, 1);
            // The lit animation starts disabled; success is detected by it becoming enabled.
            var lit = Obj("Lit", null, typeof(FramesAnimator)).GetComponent<FramesAnimator>();
            lit.enabled = false;
            Add<Torch>(torch, ("returnTarget", back), ("finalFrameAnimator", lit), ("smoke", Off("Smoke")), ("_dragHandIcon", Obj("Hand")),
                ("toEnable", new[] { Off("Lamp") }), ("_smokeDeadSound", new AudioClip()));
            // Added so the test can check that the torch sprite is hidden once the torch is lit.
            torch.AddComponent<SpriteRenderer>();
            // The flame's hit collider points back at the torch component that reacts to the hit.
            Add<TorchHitCollider>(flame, ("_torch", torch.GetComponent<Torch>()));
        });
        return back;
    }

    static void Grab(Vector3 at)
    {
        World.PointAt(at);
        // One frame after pressing lets the press register before any movement.
        World.PressMouse();
        World.Step();
    }

    [Fact]
    public void J36_TorchDraggedToFinalLightsAfterWaterAndReleaseLose()
    {
        var back = TorchScene();
        var torch = GameObject.Find("Torch");
        var start = torch.transform.position;
        Grab(start);
        // The drag-hand hint is expected to disappear as soon as the torch is grabbed.
        Assert.False(GameObject.Find("Hand"));
        // Dragging to (0,2) puts the flame at (0,3), the water's position. The test expects smoke
        // above y = 0 and the torch already back at its start while the button is still held.
        DragTo(new Vector3(0, 2, 0));
        var smoke = GameObject.Find("Smoke");
        Assert.True(smoke);
        Assert.True(smoke.transform.position.y > 0);
        Assert.Equal(start, torch.transform.position);
        World.ReleaseMouse();
        World.Step();

        Grab(start);
        // An empty spot: the torch follows the pointer exactly, and on release it snaps back. This
        // counts as the second loss, giving two Lost events and two sounds.
        DragTo(new Vector3(0, -1, 0));
        Assert.Equal(new Vector3(0, -1, 0), torch.transform.position);
        World.ReleaseMouse();
        World.Step();
        Assert.Equal(start, torch.transform.position);
        Assert.Equal(2, Events.FindAll(e => e == "design:Game:LightMiniGame:Lost").Count);
        Assert.Equal(2, Sound.Played.Count);

        Grab(start);
        // With the torch at (5,-1) the flame reaches Final at (5,0). The sprite should hide and
        // the lit animator start before the button is released.
        DragTo(new Vector3(5, -1, 0));
        Assert.False(torch.GetComponent<SpriteRenderer>().enabled);
        Assert.True(GameObject.Find("Lit").GetComponent<FramesAnimator>().enabled);
        World.ReleaseMouse();
        // After 1.6 s the camera should be in the tower, the lamp shown and Finished logged, while
        // the Lost count stays at 2.
        World.StepSeconds(1.6f);
        Assert.Equal(back, Cam.ActiveRoom);
        Assert.True(GameObject.Find("Lamp"));
        Assert.Contains("design:Game:LightMiniGame:Finished", Events);
        Assert.Equal(2, Events.FindAll(e => e == "design:Game:LightMiniGame:Lost").Count);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J36_QFinishesTorch()
    {
        var back = TorchScene();
        // The Q key alone is expected to complete the torch puzzle, with the same room move and
        // event as a real win.
        World.PressKey(KeyCode.Q);
        World.StepSeconds(1.6f);
        Assert.Equal(back, Cam.ActiveRoom);
        Assert.Contains("design:Game:LightMiniGame:Finished", Events);
    }

    [Fact]
    public void J37_SnakeLeverOpensOnlyAtLastStageAndBellsStartDance()
    {
        SnakePuzzle snake = null;
        var stages = new GameObject[3];
        Scene(() =>
        {
            for (var i = 0; i < 3; i++)
            {
                stages[i] = Off("Stage" + i);
            }
            // Each stage lasts 2 s, so stage indices follow elapsed time after ActivateSnake.
            snake = Add<SnakePuzzle>(Obj("Snake"), ("_snakeAwaking", Off("Awaking")), ("_snakeHissing", Off("Hissing")),
                ("_snakeSecretDancing", Off("Dancing")), ("_snakeStages", stages), ("_openDoor", Off("Open")), ("_closedDoor", Obj("Closed")),
                ("_lever", Obj("Lever")), ("_leverPullAnim", Off("Pull")), ("_doorIconRed", Obj("Red")), ("_timeInEachStage", 2f));
        });
        snake.ActivateSnake();
        // At 2.5 s the first 2 s stage has passed and stage 1 is active.
        World.StepSeconds(2.5f);
        Assert.True(stages[1].activeSelf);
        // Pulling the lever before the last stage leaves the door closed and shows hissing.
        snake.PullLever();
        World.StepSeconds(5);
        Assert.True(GameObject.Find("Hissing"));
        Assert.True(GameObject.Find("Closed"));

        // These four bells, 0.5 s apart, do not start the dance on their own.
        foreach (var note in new[] { "B", "D", "C", "E" })
        {
            snake.RingBell(note);
            World.StepSeconds(0.5f);
        }
        Assert.False(GameObject.Find("Dancing"));
        // Enough extra time to reach stage 2, the last of the three, where the lever is expected
        // to work.
        World.StepSeconds(4);
        Assert.True(stages[2].activeSelf);
        snake.PullLever();
        // A successful pull swaps the closed door, lever and red icon for the open door, the pull
        // animation and the awaking snake.
        Assert.True(GameObject.Find("Open"));
        Assert.False(GameObject.Find("Closed") || GameObject.Find("Lever") || GameObject.Find("Red"));
        Assert.True(GameObject.Find("Pull") && GameObject.Find("Awaking"));

        // Ringing A after the earlier notes makes Dancing appear on the next frame. About 4.1 s
        // later the stages are expected to restart at 0.
        snake.RingBell("A");
        World.Step();
        Assert.True(GameObject.Find("Dancing"));
        World.StepSeconds(4.1f);
        Assert.True(stages[0].activeSelf);
        Assert.Empty(World.Exceptions);
    }

    /// <summary>Presses at the first point, moves through the rest, releases.</summary>
    static void Stroke(params Vector3[] points)
    {
        // The first point is pressed and then visited again in the loop, so every point including
        // the first gets its own frame while held.
        Grab(points[0]);
        foreach (var p in points)
        {
            World.PointAt(p);
            World.Step();
        }
        // The extra step after release lets the mouse-up be processed before assertions.
        World.ReleaseMouse();
        World.Step();
    }

    [Fact]
    public void J38_ScribbleLineSlidesPaperOutAndCircleOpensDoor()
    {
        Room room = null;
        GameObject checker = null, opener = null, ink = null;
        LineRenderer line = null;
        Scene(() =>
        {
            Core();
            // The scribble room sits at x = 20, so drawn world points such as x = 18 to 22 lie
            // around its centre.
            room = RoomAt("Scribble", 20);
            ink = Off("Ink");
            GameObject blank = Off("Blank"), scribbled = Off("Scribbled");
            line = Obj("Drawing", room.gameObject, typeof(LineRenderer)).GetComponent<LineRenderer>();
            // Paper bounds of -3 to 3 with a 0.3 drawing threshold and a 0.1 circle threshold
            // shape which strokes count.
            Add<ScribbleDrawing>(line.gameObject, ("_room", room), ("_drawingThreshold", 0.3f), ("_circleDetectionThreshold", 0.1f),
                ("_blankPaper", blank), ("_scribbledPaper", scribbled), ("_inkItem", ink), ("_noInkMessage", Off("NoInk")),
                ("_paperMinX", -3f), ("_paperMaxX", 3f), ("_paperMinY", -3f), ("_paperMaxY", 3f));
            checker = Off("Checker");
            Add<PaperChecker>(checker, ("_closeDoor", Obj("Closed")), ("_openDoor", Off("Open")), ("_clueOnWallAnim", Off("Clue")),
                ("_clueOnWallToDelete", Obj("OldClue")), ("_iconDoorRed", Obj("Red")), ("_slippingPaperOut", Off("SlipOut")),
                ("_successSound", new AudioClip()));
            opener = Off("Opener");
            Add<ScribbleOpener>(opener, ("_feather", Off("Feather")), ("_blankPaper", blank), ("_scribbledPaper", scribbled), ("_scribbleRoom", room));
        });
        // One frame lets the scene start; activating the opener should then move the camera to the
        // scribble room, show the feather and blank paper, and switch the opener off again.
        World.Step();
        opener.SetActive(true);
        Assert.Equal(room, Cam.ActiveRoom);
        Assert.True(GameObject.Find("Feather") && GameObject.Find("Blank"));
        Assert.False(opener.activeSelf);

        // With the ink item inactive, drawing is refused: the no-ink message shows and the line
        // gets no points.
        Stroke(new Vector3(18, 0, 0), new Vector3(20, 0, 0), new Vector3(22, 0, 0));
        Assert.True(GameObject.Find("NoInk"));
        Assert.Equal(0, line.positionCount);

        ink.SetActive(true);
        // Five points one unit apart are all recorded. The first stored x is -2, which is 18
        // relative to the room at 20, and the paper switches to its scribbled version.
        Stroke(new Vector3(18, 0, 0), new Vector3(19, 0, 0), new Vector3(20, 0, 0), new Vector3(21, 0, 0), new Vector3(22, 0, 0));
        Assert.False(GameObject.Find("NoInk"));
        Assert.Equal(-2, line.GetPosition(0).x, 3);
        Assert.Equal(5, line.positionCount);
        Assert.True(GameObject.Find("Scribbled"));
        Assert.False(GameObject.Find("Blank"));
        // A straight line fails the check: the line is cleared, the paper slips out, the door
        // stays closed and the checker turns itself off.
        checker.SetActive(true);
        Assert.Equal(0, line.positionCount);
        Assert.True(GameObject.Find("SlipOut") && GameObject.Find("Closed"));
        Assert.False(checker.activeSelf);

        var circle = new Vector3[25];
        for (var i = 0; i < circle.Length; i++)
        {
            // The angle steps by pi/12, so i = 24 reaches 2pi and the last point closes the loop
            // at (22,0). The result is a radius-2 circle around the room centre.
            var a = i * Mathf.PI / 12;
            circle[i] = new Vector3(20 + 2 * Mathf.Cos(a), 2 * Mathf.Sin(a), 0);
        }
        Stroke(circle);
        Assert.Equal(25, line.positionCount);
        // The closed circle opens the door and shows the clue. It also removes the old clue and
        // the red icon, and plays exactly one sound.
        checker.SetActive(true);
        Assert.True(GameObject.Find("Open") && GameObject.Find("Clue"));
        Assert.False(GameObject.Find("Closed") || GameObject.Find("OldClue") || GameObject.Find("Red"));
        Assert.Single(Sound.Played);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J39_ButterfliesRiddleSolvedByAnswerWithinGap()
    {
        ButterfliesRiddle riddle = null;
        Scene(() =>
        {
            // No Core here, only the "Sound" object the Sound property needs.
            Obj("Sound", null, typeof(SoundManager));
            // The answer "CEG" must be played with no more than 1 s between notes.
            riddle = Add<ButterfliesRiddle>(Obj("Riddle"), ("answer", "CEG"), ("maxTimeBetweenNotes", 1f),
                ("toDisable", new[] { Obj("Butterflies") }), ("toEnable", new[] { Off("Key") }), ("sound", new AudioClip()));
        });
        void Play(string notes)
        {
            foreach (var note in notes)
            {
                // Each note is followed by 0.5 s, so consecutive notes within one Play call are
                // 0.5 s apart.
                riddle.NotePlayed(note.ToString());
                World.StepSeconds(0.5f);
            }
        }
        // The extra 0.6 s makes the gap between E and G 0.5 + 0.6 = 1.1 s, over the 1 s limit, so
        // the riddle stays unsolved.
        Play("CE");
        World.StepSeconds(0.6f);
        Play("G");
        Assert.True(GameObject.Find("Butterflies"));
        Assert.False(GameObject.Find("Key"));

        // The leading A does not prevent a match: C, E and G follow 0.5 s apart, so the
        // butterflies go, the key appears and one sound plays.
        Play("ACEG");
        Assert.False(GameObject.Find("Butterflies"));
        Assert.True(GameObject.Find("Key"));
        Assert.Single(Sound.Played);
    }

    [Fact]
    public void J40_GhostSongPlaysLettersAsRisingColouredNotesSpacedByGap()
    {
        var clips = new[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };
        var colours = new[] { Color.red, Color.green, Color.blue, Color.yellow };
        // Instances of this prefab are named "Note(Clone)", which the loop below searches for.
        var prefab = World.MakePrefab(() => Obj("Note", null, typeof(SpriteRenderer)));
        GhostSong song = null;
        Scene(() =>
        {
            Core();
            // Four clips and colours in a, b, c, d order; notes rise by a height of 2 over 0.4 s.
            Add<GhostSongManager>(Obj("Ghosts"), ("_aNote", clips[0]), ("_bNote", clips[1]), ("_cNote", clips[2]), ("_dNote", clips[3]),
                ("_aColor", colours[0]), ("_bColor", colours[1]), ("_cColor", colours[2]), ("_dColor", colours[3]),
                ("_notePrefab", prefab), ("_height", 2f), ("_duration", 0.4f));
            var ghost = Obj("Ghost");
            // The ghost sits at x = 1, the x at which the first and the last notes are expected to
            // appear.
            ghost.transform.position = new Vector3(1, 0, 0);
            song = Add<GhostSong>(ghost, ("_songNotes", "ab C/d"), ("_message", Off("Message")));
        });
        // One frame lets the manager start before the song is played.
        World.Step();
        song.PlaySong(true);
        Assert.True(GameObject.Find("Message"));
        var seen = new List<(GameObject note, Vector3 at, Color colour)>();
        var rose = 0f;
        for (var i = 0; i < 150; i++)
        {
            var note = GameObject.Find("Note(Clone)");
            // GameObject.Find returns a single note, so a note is counted only when it is a
            // different object from the last one recorded.
            if (note && (seen.Count == 0 || seen[^1].note != note))
            {
                seen.Add((note, note.transform.position, note.GetComponent<SpriteRenderer>().color));
            }
            if (note)
            {
                rose = Mathf.Max(rose, note.transform.position.y);
            }
            // The camera must stay locked on every frame of the song.
            Assert.False(Cam.IsMovementEnabled);
            World.Step();
        }
        // The expected spawn x values are 1, 6, 11 and then 1 again. Index 2, from the uppercase
        // C, is still matched to the third clip and colour.
        Assert.Equal(new float[] { 1, 6, 11, 1 }, seen.ConvertAll(s => s.at.x));
        for (var i = 0; i < 4; i++)
        {
            // Colours are compared by the sum of absolute RGB differences below 0.2, so small
            // tinting still passes.
            Assert.True(Mathf.Abs(seen[i].colour.r - colours[i].r) + Mathf.Abs(seen[i].colour.g - colours[i].g) + Mathf.Abs(seen[i].colour.b - colours[i].b) < 0.2f);
            Assert.Equal(clips[i], Sound.Played[i].clip);
        }
        // The highest y seen must exceed 1.5 from a start of 0 with a height of 2, showing that
        // notes rise.
        Assert.True(rose > 1.5f);
        Assert.Equal(4, Sound.Played.Count);
        Assert.True(GameObject.Find("Message"));
        // 1.6 s after the song, control returns, and the message and all notes are gone.
        World.StepSeconds(1.6f);
        Assert.True(Cam.IsMovementEnabled);
        Assert.False(GameObject.Find("Message") || GameObject.Find("Note(Clone)"));
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J41_AdventureBookTurnsToOptionPages()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up from the test binaries to the folder holding Game.sln so the real book text
        // under src can be read.
        while (!File.Exists(Path.Combine(dir.FullName, "Game.sln")))
        {
            dir = dir.Parent;
        }
        var book = new TextAsset(File.ReadAllText(Path.Combine(dir.FullName, "src", "MakeYourOwnAdventure.txt")));
        MakeYourOwnAdventure adventure = null;
        TextMeshPro text = null, number = null;
        var options = new TextMeshPro[2];
        Scene(() =>
        {
            Obj("Camera", null, typeof(Camera));
            for (var i = 0; i < 2; i++)
            {
                // Two clickable option labels at y = -1 and y = -3.
                options[i] = Clickable("Option" + i, new Vector3(0, -1 - 2 * i, 0), null, 1).AddComponent<TextMeshPro>();
                options[i].gameObject.AddComponent<MakeYourOwnAdventureOption>();
            }
            text = Obj("Text", null, typeof(TextMeshPro)).GetComponent<TextMeshPro>();
            number = Obj("Number", null, typeof(TextMeshPro)).GetComponent<TextMeshPro>();
            adventure = Add<MakeYourOwnAdventure>(Obj("Book"), ("_text", text), ("_pageNumber", number), ("_options", options), ("_textFile", book));
        });
        // The book opens on page 1, and its second option reads "Climb the ladder [page 3]".
        adventure.StartBook();
        Assert.Contains("quiet library", text.text);
        Assert.Equal("1", number.text);
        Assert.Equal("Climb the ladder [page 3]", options[1].text.Trim());

        // Option 0 leads to page 2, where option 1 has no text. Clicking that empty option leaves
        // the page at 2.
        World.Click(options[0].gameObject);
        Assert.Equal("2", number.text);
        Assert.Contains("dark corridor", text.text);
        Assert.Equal("", options[1].text);
        World.Click(options[1].gameObject);
        Assert.Equal("2", number.text);

        // From page 2, option 0 and then option 1 reach page 3, the ending, where both options are
        // empty.
        World.Click(options[0].gameObject);
        World.Click(options[1].gameObject);
        Assert.Equal("3", number.text);
        Assert.Contains("The end.", text.text);
        Assert.True(options[0].text == "" && options[1].text == "");
        Assert.Empty(World.Exceptions);
    }
}
