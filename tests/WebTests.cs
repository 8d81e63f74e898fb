/*
 * Tests that start a local game server on a free port over a folder holding two small PNGs, put
 * its root in GAME_WEB_ROOT, build scenes and step the world until background requests finish. The
 * pickaxe tests expect the shared counter to fill the doors in order, with polling only while the
 * camera is in a listed room. Other tests cover paintings loading from the server, hearts doors
 * advancing with each share, and a stopped server leaving everything unchanged. PickaxeScene fills
 * _texts and _closed, which Shown and the asserts read afterwards.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using GameServerStandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WebTests : GameTest
{
    readonly GameServer _server;
    /// <summary>
    /// The door counter texts, filled by PickaxeScene and read through Shown.
    /// </summary>
    readonly TextMesh[] _texts = new TextMesh[3];
    readonly GameObject[] _closed = new GameObject[3];
    /// <summary>
    /// Only _listed is handed to PickaxeManager as a room to refresh, and _plain is the camera's
    /// starting room.
    /// </summary>
    Room _plain, _listed;

    public WebTests()
    {
        var folder = Path.Combine(Application.persistentDataPath, "paintings");
        Directory.CreateDirectory(folder);
        // The two sizes, 2x1 and 3x2, let the painting test tell which file each texture came
        // from.
        File.WriteAllBytes(Path.Combine(folder, "a.png"), new Texture2D(2, 1).EncodeToPNG());
        File.WriteAllBytes(Path.Combine(folder, "b.png"), new Texture2D(3, 2).EncodeToPNG());
        _server = GameServer.StartOnFreePort(folder);
        Environment.SetEnvironmentVariable("GAME_WEB_ROOT", _server.Root);
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_WEB_ROOT", null);
        _server.Dispose();
        base.Dispose();
    }

    /// <summary>Steps frames until done holds (requests finish on other threads) or time runs out.</summary>
    static bool Until(Func<bool> done, double realSeconds = 10)
    {
        // The deadline uses real time, not game time, because requests complete on other threads.
        var end = DateTime.UtcNow.AddSeconds(realSeconds);
        while (!done() && DateTime.UtcNow < end)
        {
            World.Step();
            System.Threading.Thread.Sleep(1);
        }
        // Checked once more so a late finish still counts; a timeout gives false, which some
        // callers expect or use as a plain wait.
        return done();
    }

    /// <summary>
    /// Strips rich-text tags and keeps the first line, so "&lt;b&gt;2/4&lt;/b&gt;" followed by a
    /// newline and more text yields "2/4".
    /// </summary>
    string Shown(int door) => Regex.Replace(_texts[door].text, "<[^>]*>", "").Split(Environment.NewLine)[0];

    static void Button<T>() where T : Component
    {
        var go = Obj(typeof(T).Name, null, typeof(SpriteRenderer), typeof(BoxCollider2D));
        // Wires the new object's renderer and collider into the component's private fields by
        // name.
        Add<T>(go, ("_spriteRenderer", go.GetComponent<SpriteRenderer>()), ("_collider", go.GetComponent<BoxCollider2D>()));
    }

    static RawImage Painting() => Obj("Painting", null, typeof(RawImage), typeof(FriendShipPainting)).GetComponent<RawImage>();

    [Fact]
    public void J42_CommunityCounterOpensDoorsPickaxesAndPollsInListedRooms()
    {
        // With door sizes 3, 4 and 10 a counter of 5 is expected to read 3/3, 2/4, 0/10.
        _server.Counter = 5;
        var manager = PickaxeScene();
        Assert.True(Until(() => Shown(1) == "2/4"));
        Assert.Equal(new[] { "3/3", "2/4", "0/10" }, new[] { Shown(0), Shown(1), Shown(2) });
        // The first door is full, so its closed object is hidden and its opening object shown.
        Assert.False(_closed[0].activeSelf);
        Assert.True(GameObject.Find("Opening0").activeSelf);
        Assert.True(_closed[1].activeSelf);

        manager.DoPickaxeSilver();
        // The pickaxe is expected to raise the server count from 5 to 8, which splits as 3, 4, 1.
        Assert.True(Until(() => _server.Counter == 8));
        World.StepSeconds(1.6f);
        Assert.Equal(new[] { "3/3", "4/4", "1/10" }, new[] { Shown(0), Shown(1), Shown(2) });
        Assert.False(_closed[1].activeSelf);

        _server.Counter = 15;
        World.StepSeconds(10.5f);
        // While the camera is still in _plain, the change to 15 must not reach the texts within
        // one real second.
        Assert.False(Until(() => Shown(2) != "1/10", 1));
        CameraManager.Instance.MoveToRoomImmediately(_listed);
        // Entering the listed room triggers a poll, and 15 splits as 3, 4, 8.
        Assert.True(Until(() => Shown(2) == "8/10"));
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J43_PaintingsLoadIntoRawImagesAndSharesAddHearts()
    {
        RawImage first = null, second = null;
        HeartsDoorController hearts = null;
        var doors = new GameObject[4];
        Scene(() =>
        {
            first = Painting();
            second = Painting();
            for (var i = 0; i < 4; i++)
            {
                doors[i] = Obj("Door" + i);
                doors[i].SetActive(i == 0);
            }
            hearts = Add<HeartsDoorController>(Obj("Hearts"), ("_doorNoHearts", doors[0]), ("_door1Heart", doors[1]),
                ("_door2Heart", doors[2]), ("_door3Heart", doors[3]));
        });
        Assert.True(Until(() => first.texture != null && second.texture != null));
        foreach (var texture in new[] { first.texture, second.texture })
        {
            // Load order is not assumed; each texture only has to match one of the written sizes.
            Assert.Contains((texture.width, texture.height), new[] { (2, 1), (3, 2) });
        }

        hearts.ShareToFriend();
        Assert.Equal(new[] { false, true, false, false }, Array.ConvertAll(doors, d => d.activeSelf));
        for (var i = 0; i < 3; i++)
        {
            hearts.ShareToFriend();
        }
        // Four shares in all leave only the three-heart door active.
        Assert.Equal(new[] { false, false, false, true }, Array.ConvertAll(doors, d => d.activeSelf));
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J42_J43_ServerDownKeepsCounterAndLoadsNoPainting()
    {
        _server.Counter = 5;
        PickaxeScene();
        Assert.True(Until(() => Shown(1) == "2/4"));
        _server.Dispose();
        CameraManager.Instance.MoveToRoomImmediately(_listed);
        var painting = Painting();
        World.StepSeconds(10.5f);
        // Gives the failed requests a second of real time to finish.
        Until(() => false, 1);
        World.StepSeconds(7);
        // With the server gone, the texts keep the last successful values.
        Assert.Equal(new[] { "3/3", "2/4", "0/10" }, new[] { Shown(0), Shown(1), Shown(2) });
        Assert.Null(painting.texture);
        Assert.Empty(World.Exceptions);
    }

    PickaxeManager PickaxeScene()
    {
        PickaxeManager manager = null;
        Scene(() =>
        {
            _plain = Obj("Hall").AddComponent<Room>();
            _listed = Obj("Mine").AddComponent<Room>();
            Button<ReturnToMenu>();
            Button<BackButton>();
            // The camera starts in _plain, so no listed-room refresh happens until it moves.
            Add<CameraManager>(Obj("Camera", null, typeof(Camera)), ("InitialRoom", _plain),
                ("_bookUnlockedText", Obj("Book", null, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()));
            var opening = new GameObject[3];
            for (var i = 0; i < 3; i++)
            {
                _texts[i] = Obj("Text" + i, null, typeof(TextMesh)).GetComponent<TextMesh>();
                _closed[i] = Obj("Closed" + i);
                opening[i] = Obj("Opening" + i);
                opening[i].SetActive(false);
            }
            // Counters 3, 4, 10 are the capacities of the three doors.
            manager = Add<PickaxeManager>(Obj("Pickaxes"), ("_roomsToRefresh", new[] { _listed }),
                ("_doorsCounters", new[] { 3, 4, 10 }), ("_texts", _texts), ("_doorsClosed", _closed),
                ("_doorsOpening", opening));
        });
        return manager;
    }
}
