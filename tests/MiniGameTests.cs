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

    static GameObject[] Offs(string name, int n, GameObject parent = null) =>
        Enumerable.Range(0, n).Select(i => Off(name + i, parent)).ToArray();

    static AudioClip[] Clips(int n) => Enumerable.Range(0, n).Select(_ => new AudioClip()).ToArray();

    /// <summary>Camera with CameraManager on a start room (whose menu and back buttons sit off-screen), and a SoundManager.</summary>
    static void Cam()
    {
        var cam = Obj("Camera", null, typeof(Camera), typeof(TextMeshProUGUI));
        var ui = Clickable("Buttons", new Vector3(0, 999, 0));
        var parts = new (string, object)[] { ("_spriteRenderer", ui.AddComponent<SpriteRenderer>()), ("_collider", ui.GetComponent<BoxCollider2D>()) };
        Add<ReturnToMenu>(ui, parts);
        Add<BackButton>(ui, parts);
        Add<CameraManager>(cam, ("InitialRoom", Add<Room>(cam)), ("_bookUnlockedText", cam.GetComponent<TextMeshProUGUI>()), ("_bookIcon", Off("BookIcon")));
        Obj("Sound", null, typeof(SoundManager));
    }

    static bool CanMove => CameraManager.Instance.IsMovementEnabled;
    static string Upper => CameraManager.Instance.GetComponent<TextMeshProUGUI>().text;
    static List<(AudioClip clip, float volume)> Played => GameObject.Find("Sound").GetComponent<AudioSource>().Played;
    static int Shown(GameObject[] faces) => Array.FindIndex(faces, f => f.activeSelf);

    [Fact]
    public void J27_DartsThrowsScoreKeepsBestAndCollectingResets()
    {
        LayerMask.Layers["DartsTargetLayer"] = 8;
        var dust = World.MakePrefab(() => Obj("Dust", null, typeof(SpriteRenderer)));
        DartsGameManager darts = null;
        GameObject button = null, target = null, ach500 = null, ach2500 = null, ach5000 = null;
        GameObject[] onTarget = null, icons = null;
        Scene(() =>
        {
            Cam();
            Clickable("BoomCollider", Vector3.zero).layer = 8;
            Clickable("RedCollider", Vector3.zero); // on another layer: never scores
            button = Clickable("Throw", new Vector3(6, -4, 0), null, 1);
            target = Obj("Target", null, typeof(SpriteRenderer));
            darts = Add<DartsGameManager>(Obj("Darts"), ("_xTargetLimit", 1f), ("_yTargetLimit", 1f), ("_dartIcons", icons = Offs("Icon", 3)),
                ("_dartsOnTarget", onTarget = Offs("Dart", 3)), ("_throwButton", button), ("_buttonSpriteRenderer", button.AddComponent<SpriteRenderer>()),
                ("_target", target), ("_targetSpriteRenderer", target.GetComponent<SpriteRenderer>()), ("_dustPrefab", dust),
                ("_scoreText", Obj("Score").AddComponent<TextMeshPro>()), ("_bestScoreText", Obj("Best").AddComponent<TextMeshPro>()),
                ("_achievement500", ach500 = Off("A500")), ("_achievement2500", ach2500 = Off("A2500")), ("_achievement5000", ach5000 = Off("A5000")));
        });
        string Text(string name) => GameObject.Find(name).GetComponent<TextMeshPro>().text;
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
        Assert.True(icons.All(i => i.activeSelf) && button.activeSelf);
        Throw();
        Assert.Equal("Score: 1000", Text("Score"));
        Assert.NotNull(GameObject.Find("Dust(Clone)"));
        Throw();
        Throw();
        Assert.Equal("Score: 3000", Text("Score"));
        Assert.Equal("Best: 3000", Text("Best"));
        Assert.True(ach500.activeSelf && ach2500.activeSelf && !ach5000.activeSelf);
        Assert.True(onTarget.All(d => d.activeSelf) && !button.activeSelf && icons.All(i => !i.activeSelf));

        Throw(); // no dart left: only the marker hides
        Assert.Equal("Score: 3000", Text("Score"));
        foreach (var dart in onTarget)
        {
            dart.SetActive(false); // each dart clicked off the board
        }
        darts.CollectDart();
        Assert.Equal("Score: 0", Text("Score"));
        Assert.Equal("Best: 3000", Text("Best"));
        Assert.True(button.activeSelf && icons.All(i => i.activeSelf));
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J28_BookwormMemoryMissGoesBackMatchesStayAllMatchedParty()
    {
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
                Add<BookwormHole>(Clickable("Hole" + i, new Vector3(-3 + 2 * i, 0, 0), game, 1.5f), ("_wormPrefab", worm));
            }
            Add<MemoryGame>(game, ("_achievement", achievement = Off("Achievement")));
        });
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
        var b = holes.First(h => h.Worm.Type != a.Worm.Type);
        World.Click(a.gameObject);
        World.Click(b.gameObject); // busy: ignored
        Assert.True(b.Worm.IsInsideHole());
        World.StepSeconds(1);
        Pick(b);
        Assert.True(Is(a, "InAnim") && Is(b, "InAnim"));
        World.StepSeconds(1);
        Assert.True(a.Worm.IsInsideHole() && b.Worm.IsInsideHole());

        foreach (var pair in holes.GroupBy(h => h.Worm.Type))
        {
            Pick(pair.First());
            Pick(pair.Last());
            Assert.True(pair.All(h => Is(h, "Idle") || Is(h, "Party")));
            Assert.Equal(pair.Key == Bookworm.BookwormType.RED ? Color.red : Color.yellow,
                pair.First().Worm.transform.Find("GlassesIdle").GetComponent<SpriteRenderer>().color);
        }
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
        Scene(() =>
        {
            Cam();
            var idle = Offs("Idle", 4);
            Array.ForEach(idle, s => s.SetActive(true));
            simon = Add<SimonSnakeGame>(Obj("Snakes"), ("songLength", 4), ("IdleSnake", idle), ("AngrySnake", Offs("Angry", 4)),
                ("NotesSounds", notes), ("SolvedSound", solved), ("WrongSound", new AudioClip()), ("toEnable", new[] { door = Off("Door") }));
        });
        string Listen()
        {
            World.StepSeconds(1);
            Assert.False(CanMove);
            World.StepSeconds(6.1f);
            Assert.True(CanMove);
            return string.Concat(Played.Skip(Played.Count - 4).Select(p => Array.IndexOf(notes, p.clip)));
        }
        World.Step();
        simon.NotePlayed("2"); // the first press plays the song
        var song = Listen();
        simon.NotePlayed(((song[0] - '0' + 1) % 4).ToString());
        song = Listen();
        foreach (var note in song)
        {
            Assert.False(door.activeSelf);
            simon.NotePlayed(note.ToString());
        }
        Assert.True(door.activeSelf);
        Assert.Equal(solved, Played.Last().clip);
    }

    [Fact]
    public void J30_GlassesShuffleWrongGlassResetsInOrderSolves()
    {
        GlassesGame game = null;
        GameObject[] blacks = null;
        GameObject clue = null;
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
        World.Seed(2);
        Shuffle();
        Assert.NotEqual(new[] { -30f, 0, 30 }, glasses.Select(g => g.localPosition.x)); // seeded: the glasses moved
        game.GlassClicked(2);
        Assert.True(blacks.All(b => !b.activeSelf) && !clue.activeSelf);
        Shuffle();
        for (var i = 0; i < 3; i++)
        {
            game.GlassClicked(i);
        }
        Assert.True(blacks.All(b => !b.activeSelf) && clue.activeSelf);
        Assert.Empty(World.Exceptions);
    }
}
