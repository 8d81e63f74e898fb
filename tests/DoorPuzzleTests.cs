using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class DoorPuzzleTests : GameTest
{
    static List<string> Events => GameAnalyticsSDK.GameAnalytics.Events;

    static AudioSource Sound => GameObject.Find("Sound").GetComponent<AudioSource>();

    static CameraManager Cam => CameraManager.Instance;

    /// <summary>Camera with CameraManager, back and menu buttons, sound, and the start room.</summary>
    static void Core(GameObject start = null)
    {
        var room = (start ?? Obj("Start")).AddComponent<Room>();
        var cam = Obj("Camera", null, typeof(Camera));
        Add<CameraManager>(cam, ("InitialRoom", room), ("_bookUnlockedText", Obj("Upper", cam, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()));
        var back = Clickable("Back", new Vector3(-8, 4.5f, 0), null, 0.5f);
        Add<BackButton>(back, ("_spriteRenderer", back.AddComponent<SpriteRenderer>()), ("_collider", back.GetComponent<BoxCollider2D>()));
        var menu = Clickable("Menu", new Vector3(8, 4.5f, 0), null, 0.5f);
        Add<ReturnToMenu>(menu, ("_spriteRenderer", menu.AddComponent<SpriteRenderer>()), ("_collider", menu.GetComponent<BoxCollider2D>()));
        Obj("Sound", null, typeof(SoundManager));
    }

    static Room RoomAt(string name, float x)
    {
        var room = Obj(name).AddComponent<Room>();
        room.transform.position = new Vector3(x, 0, 0);
        return room;
    }

    static GameObject Off(string name, GameObject parent = null, params Type[] components)
    {
        var go = Obj(name, parent, components);
        go.SetActive(false);
        return go;
    }

    /// <summary>Moves the held pointer to a world point over a few frames.</summary>
    static void DragTo(Vector3 to, int frames = 4)
    {
        var from = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        for (var i = 1; i <= frames; i++)
        {
            World.PointAt(Vector3.Lerp(from, to, (float)i / frames));
            World.Step();
        }
    }

    [Fact]
    public void J35_TabletButtonsTogglePairsAndAllOnFinishes()
    {
        Room target = null;
        GameObject game = null, reward = null;
        var ons = new GameObject[2];
        Scene(() =>
        {
            Core();
            target = RoomAt("Door", 20);
            game = Obj("Tablet");
            var lamps = new Transform[2];
            for (var i = 0; i < 2; i++)
            {
                var button = Clickable("Button" + i, new Vector3(-3 + 6 * i, 0, 0), game, 2);
                lamps[i] = Obj("Lamp", button).transform;
                Obj("Off", lamps[i].gameObject);
                ons[i] = Off("On", lamps[i].gameObject, typeof(FramesAnimator));
                ons[i].GetComponent<FramesAnimator>().enabled = false;
            }
            lamps[1].GetChild(0).gameObject.SetActive(false);
            ons[1].SetActive(true);
            Add<TabletButton>(lamps[0].parent.gameObject, ("toggles", lamps));
            Add<TabletButton>(lamps[1].parent.gameObject, ("toggles", new[] { lamps[1] }));
            reward = Off("Reward");
            Add<TabletMiniGame>(game, ("OnButtons", ons), ("toEnable", new[] { reward }), ("targetRoom", target), ("resetButton", Obj("Reset")));
        });
        World.Click(GameObject.Find("Button0"));
        Assert.True(ons[0].activeSelf);
        Assert.False(ons[1].activeSelf);
        World.StepSeconds(2);
        Assert.DoesNotContain("design:Game:DoorMiniGame:Finished", Events);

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
}
