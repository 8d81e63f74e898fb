/*
 * Drives the menu scenes end to end through the World helpers. Each test builds a scene from plain
 * objects and components whose serialized fields are set by name. It then clicks, presses keys or
 * steps simulated time, and checks the active scene, object states and the analytics events
 * recorded. It also checks side records such as quit counts, opened addresses, requested ads and
 * shares. Any scene a button loads is registered before the click so LoadScene can find it by
 * name. The later tests call Analytics and UserData directly to pin down their output formats and
 * storage rules.
 */
using System;
using System.IO;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Builds the start button with the black overlay and a loading text that it fades. The loading
    /// text starts clear, so a later alpha check proves the button raised it.
    /// </summary>
    static StartBtn StartButton()
    {
        var black = Obj("Black", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        var loading = Obj("Loading", null, typeof(TextMesh)).GetComponent<TextMesh>();
        loading.color = Color.clear;
        var start = Clickable("StartBtn", new Vector3(0, 0, 0));
        start.AddComponent<TextMesh>();
        return Add<StartBtn>(start, ("black", black), ("_loadingText", loading));
    }

    [Fact]
    public void J01_StartWithoutSaveFadesAndLoadsOpeningCutscene()
    {
        // The cutscene scene is registered up front because the button loads it by name only after
        // its fade.
        World.RegisterScene("OpeningCutscene", () => Obj("Cutscene"));
        Scene(() => { Obj("Camera", null, typeof(Camera)); StartButton(); }, "Menu");
        var start = GameObject.Find("StartBtn");
        // A quarter second lets the button's scaling run, so its x scale is already above 1.01
        // before any click.
        World.StepSeconds(0.25f);
        Assert.True(start.transform.localScale.x > 1.01f);
        World.Click(start);
        // 0.6 s covers the fade to black that comes before the scene switch.
        World.StepSeconds(0.6f);
        Assert.Equal("OpeningCutscene", SceneManager.GetActiveScene().name);
        Assert.Contains("design:Menu:Start", GameAnalyticsSDK.GameAnalytics.Events);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J01_ContinueWithSaveShowsLabelAndLoadsGame()
    {
        // A nonzero SaveState makes the button show its other label and load Game instead of the
        // cutscene.
        UserData.SetInt("SaveState", 1);
        World.RegisterScene("Game", () => Obj("Game"));
        Scene(() => { Obj("Camera", null, typeof(Camera)); StartButton(); }, "Menu");
        var start = GameObject.Find("StartBtn");
        // One step lets the button's start logic read the save and set its label.
        World.Step();
        Assert.Equal("继续", start.GetComponent<TextMesh>().text);
        World.Click(start);
        // After 0.3 s the loading text must already be fading in (alpha above 0.2); after another
        // 0.3 s Game is the active scene.
        World.StepSeconds(0.3f);
        Assert.True(GameObject.Find("Loading").GetComponent<TextMesh>().color.a > 0.2f);
        World.StepSeconds(0.3f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Contains("design:Menu:Continue", GameAnalyticsSDK.GameAnalytics.Events);
    }

    static GameObject Camera() => Obj("Camera", null, typeof(Camera));

    [Fact]
    public void J02_OpeningCutsceneFadesLinesThenLoadsGame()
    {
        World.RegisterScene("Game", () => Obj("Game"));
        // Filled inside the builder so the assertions can reach the lines after the scene loads.
        var lines = new TextMeshProUGUI[4];
        TextMesh loading = null;
        Scene(() =>
        {
            for (var i = 0; i < 4; i++)
            {
                lines[i] = Obj("Line" + (i + 1), null, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
                lines[i].color = Color.clear;
            }
            loading = Obj("Loading", null, typeof(TextMesh)).GetComponent<TextMesh>();
            loading.color = Color.clear;
            Add<OpeningCutsceneController>(Obj("Cutscene"), ("_line1", lines[0]), ("_line2", lines[1]),
                ("_line3", lines[2]), ("_line4", lines[3]), ("_loadingText", loading));
        }, "OpeningCutscene");
        // At 3 s the first line is fully shown, the second is about half in and the third has not
        // started, so the lines fade in one after another.
        World.StepSeconds(3);
        Assert.False(Cursor.visible);
        Assert.Equal(1f, lines[0].color.a, 3);
        Assert.InRange(lines[1].color.a, 0.4f, 0.6f);
        Assert.Equal(0f, lines[2].color.a);
        // By 14 s in total all four lines are fully visible.
        World.StepSeconds(11);
        Assert.All(lines, l => Assert.Equal(1f, l.color.a, 3));
        // At 16 s the lines fade out in the same order: the first is down near a third while the
        // fourth is still near half.
        World.StepSeconds(2);
        Assert.InRange(lines[0].color.a, 0.3f, 0.37f);
        Assert.InRange(lines[3].color.a, 0.45f, 0.55f);
        // At 18.25 s every line is gone and the loading text is mostly in, but the scene has not
        // changed yet; 0.3 s more switches to Game.
        World.StepSeconds(2.25f);
        Assert.All(lines, l => Assert.Equal(0f, l.color.a, 3));
        Assert.InRange(loading.color.a, 0.6f, 0.9f);
        Assert.Equal("OpeningCutscene", SceneManager.GetActiveScene().name);
        World.StepSeconds(0.3f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J03_ResetAsksThenWipesSaveAndReloadsMenu()
    {
        Scene(() =>
        {
            Camera();
            var button = Clickable("ResetBtn", Vector3.zero);
            button.AddComponent<TextMesh>();
            Add<ResetBtn>(button);
        }, "Menu");
        // With no save, the reset button removes itself on the first step.
        World.Step();
        Assert.Null(GameObject.Find("ResetBtn"));
        // Save data is written and Menu is reloaded so that a freshly built button sees the save.
        UserData.SetInt("SaveState", 1);
        UserData.SetString("SaveState:Room", "on");
        World.LoadScene("Menu");
        World.Step();
        var reset = GameObject.Find("ResetBtn");
        World.Click(reset);
        // The first click only asks: the text changes, the collider widens to 130 by 9 to fit it,
        // and the save is still present.
        Assert.Equal("重置? 你确定吗?", reset.GetComponent<TextMesh>().text);
        Assert.Equal(new Vector2(130, 9), reset.GetComponent<BoxCollider2D>().size);
        Assert.True(StateSaver.StateAvailable);
        // The second click clears the save flag and the room key, then destroys the button; reset
        // == null relies on the engine's equality for destroyed objects.
        World.Click(reset);
        Assert.False(StateSaver.StateAvailable);
        Assert.False(UserData.HasKey("SaveState:Room"));
        Assert.True(reset == null);
        Assert.Null(GameObject.Find("ResetBtn"));
        Assert.Equal(new[] { "design:Menu:Reset:FirstClick", "design:Menu:Reset:SecondClick" }, GameAnalyticsSDK.GameAnalytics.Events);
    }

    [Fact]
    public void J04_ExitByClickOrEscapeQuits()
    {
        Scene(() => { Camera(); Add<ExitBtn>(Clickable("ExitBtn", Vector3.zero)); }, "Menu");
        World.Click(GameObject.Find("ExitBtn"));
        Assert.Equal(1, Application.QuitCount);
        // Escape is read during an update, so a step is needed after the key press before the
        // second quit shows.
        World.PressKey(KeyCode.Escape);
        World.Step();
        Assert.Equal(2, Application.QuitCount);
        Assert.Equal(new[] { "design:Menu:Exit", "design:Menu:Exit" }, GameAnalyticsSDK.GameAnalytics.Events);
    }

    [Fact]
    public void J05_MenuLinksSendSceneEventsAndOpenUrls()
    {
        // Each link type gets its own button named after the type. The buttons are 3 apart from x
        // = -7.5 (-7.5, -4.5, -1.5, 1.5, 4.5, 7.5) with size 2, so their boxes never overlap.
        var types = new[] { typeof(FollowOnFacebook), typeof(FollowOnTwitterButton), typeof(StayInTouchButton),
            typeof(CheckNextGame), typeof(RateUsBtn), typeof(MusicCreditBtn) };
        Scene(() =>
        {
            Camera();
            for (var i = 0; i < types.Length; i++)
            {
                Clickable(types[i].Name, new Vector3(-7.5f + 3 * i, 0, 0), null, 2).AddComponent(types[i]);
            }
        }, "Menu");
        foreach (var type in types)
        {
            World.Click(GameObject.Find(type.Name));
        }
        // Events arrive in click order, each prefixed with the Menu design path.
        Assert.Equal(new[] { "Facebook", "Twitter", "StayInTouch", "CheckNextGame", "RateUs", "MusicCredit" }
            .Select(n => "design:Menu:" + n), GameAnalyticsSDK.GameAnalytics.Events);
        Assert.Equal(new[] { "https://www.facebook.com/ExampleGameStudio", "https://twitter.com/ExampleGameStudio",
            "https://studio.example/" }, Application.OpenedUrls.Take(3));
        // The last link opens exactly one address, which starts with the third one's base but is
        // not equal to it.
        Assert.StartsWith("https://studio.example/", Assert.Single(Application.OpenedUrls.Skip(3)));
        Assert.NotEqual("https://studio.example/", Application.OpenedUrls[3]);
    }

    [Fact]
    public void J06_LoveSceneOpensWithAdAndBackReturnsToMenu()
    {
        // The Love scene has its own back button, so returning to Menu can be checked.
        World.RegisterScene("Love", () => { Camera(); Add<BackButtonToMenu>(Clickable("Back", Vector3.zero)); });
        Scene(() => { Camera(); Add<GoToLoveScene>(Clickable("Love", Vector3.zero)); }, "Menu");
        World.Click(GameObject.Find("Love"));
        Assert.Equal("Love", SceneManager.GetActiveScene().name);
        Assert.Contains("design:Menu:GoToLoveScene", GameAnalyticsSDK.GameAnalytics.Events);
        // Entering Love requests one rewarded ad.
        Assert.Equal(new[] { "videorewardads" }, PRISATORGameJUCall.AdsRequested);
        World.Click(GameObject.Find("Back"));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Back reloads Menu, whose builder creates the Love button again.
        Assert.NotNull(GameObject.Find("Love"));
    }

    [Fact]
    public void J07_ShareWritesPngAndSharesIt()
    {
        // An old text file is written first so the byte check proves the share overwrote it.
        var path = Application.persistentDataPath + "/screenshot.png";
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(path, "old");
        var called = 0;
        var call = new UnityEvent();
        call.AddListener(() => called++);
        Scene(() =>
        {
            Camera();
            Add<ShareBtn>(Clickable("Share", Vector3.zero), ("SpriteToShare", Sprite.Create(new Texture2D(8, 4))),
                ("_message", "Look"), ("call", call));
        }, "Menu");
        World.Click(GameObject.Find("Share"));
        // The file's first eight bytes must equal the header listed, which shows the sprite's
        // texture was encoded and the old text is gone.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, File.ReadAllBytes(path).Take(8));
        // Exactly one share is recorded, with the message, the file path and the image type; the
        // UnityEvent listener runs once.
        Assert.Equal(("Look", path, "image/png"), Assert.Single(NativeShare.Shares));
        Assert.Equal(1, called);
        Assert.Contains("design:Menu:Share", GameAnalyticsSDK.GameAnalytics.Events);
    }

    /// <summary>The Menu (Startup and the list button) loaded, then Game, where the unlock is enabled.</summary>
    static void AchievementScene(Achievements.AchievementType type)
    {
        // Menu runs Startup, which signs in, before Game is loaded.
        Scene(() =>
        {
            Camera();
            Obj("Startup").AddComponent<Startup>();
            Add<OpenAchievements>(Clickable("Achievements", Vector3.zero));
        }, "Menu");
        // Unlock is created inactive so that its enable callback fires only at the SetActive
        // below, after the Game builder has returned.
        GameObject unlock = null;
        Scene(() =>
        {
            unlock = Obj("Unlock");
            unlock.SetActive(false);
            Add<UnlockAchievementWhenEnabled>(unlock, ("m_achievementType", type));
        });
        unlock.SetActive(true);
    }

    [Fact]
    public void J08_EnablingUnlocksAchievementAndButtonShowsList()
    {
        AchievementScene(Achievements.AchievementType.TrueLove);
        // The mapped id is reported once with full progress, 100.
        Assert.Equal(("ACHIEVEMENT_ID_TRUE_LOVE", 100.0), Assert.Single(GooglePlayGames.PlayGamesPlatform.Instance.Reported));
        Assert.Contains("design:Social:UnlockAchievement:TrueLove", GameAnalyticsSDK.GameAnalytics.Events);
        World.LoadScene("Menu");
        // The list button writes the achievements to the console. Output is captured and restored
        // in finally so a failing click cannot leave Console redirected.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            World.Click(GameObject.Find("Achievements"));
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("ACHIEVEMENT_ID_TRUE_LOVE 100", output.ToString());
        Assert.Contains("design:Menu:OpenAchievements", GameAnalyticsSDK.GameAnalytics.Events);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J08_UnmappedAchievementSendsEventThenThrows()
    {
        // For a type value with no mapping, the event carrying the raw number goes out first, then
        // the lookup throws. World records the exception instead of failing the test, and nothing
        // is reported.
        AchievementScene((Achievements.AchievementType)99);
        Assert.Contains("design:Social:UnlockAchievement:99", GameAnalyticsSDK.GameAnalytics.Events);
        Assert.Contains("Unknown achievement type! 99", Assert.Single(World.Exceptions).Message);
        Assert.Empty(GooglePlayGames.PlayGamesPlatform.Instance.Reported);
    }

    [Fact]
    public void J09_StartupInitsServicesAndSignsIn()
    {
        // Loading Menu with Startup alone initializes analytics and push and signs in to Play
        // Games as the active social platform.
        Scene(() => Obj("Startup").AddComponent<Startup>(), "Menu");
        Assert.True(GameAnalyticsSDK.GameAnalytics.Initialized);
        Assert.Equal("YOUR_ONESIGNAL_APP_ID", OneSignal.InitializedAppId);
        Assert.Same(GooglePlayGames.PlayGamesPlatform.Instance, Social.Active);
        Assert.True(GooglePlayGames.PlayGamesPlatform.Instance.Authenticated);
        Assert.Equal(new[] { "design:Social:GooglePlayGamesAuthenticate:Success" }, GameAnalyticsSDK.GameAnalytics.Events);
    }

    [Fact]
    public void J10_AnalyticsSendsDesignKochavaAdsAndWarnings()
    {
        // Extra arguments are key, value pairs. Kochava receives them as a JSON object in the same
        // order, and a call with no pairs sends {}.
        Analytics.SendEvent("Game:OpenHints", "room", "Hall", "count", 2);
        Analytics.SendEvent("Game:BackToMenu");
        // SendEventValue puts "value" first in the JSON, ahead of the pairs.
        Analytics.SendEventValue("Game:Score", 3.5f, "room", "Hall");
        // A warning becomes an error event with the message after " - ", and a Kochava event with
        // a message field.
        Analytics.Warning("Game:Missing", "no item");
        Assert.Equal(new[] { "design:Game:OpenHints", "design:Game:BackToMenu", "design:Game:Score",
            "error:Warning:Game:Missing - no item" }, GameAnalyticsSDK.GameAnalytics.Events);
        Assert.Equal(new[] { ("Game:OpenHints", "{\"room\":\"Hall\",\"count\":2}"), ("Game:BackToMenu", "{}"),
            ("Game:Score", "{\"value\":3.5,\"room\":\"Hall\"}"), ("Game:Missing", "{\"message\":\"no item\"}") },
            Kochava.Tracker.Events);
        // Across the four calls, only the two interval ads listed are requested.
        Assert.Equal(new[] { "intervalopenhints", "intervalgamepause" }, PRISATORGameJUCall.AdsRequested);
        // Door under Hall under Rooms under World is named Hall-Door, so only the direct parent's
        // name is prefixed.
        var door = Obj("Door", Obj("Hall", Obj("Rooms", Obj("World"))));
        Assert.Equal("Hall-Door", Analytics.GetAnalyticsName(door));
        Assert.Equal("Top-Box", Analytics.GetAnalyticsName(Obj("Box", Obj("Top"))));
    }

    [Fact]
    public void J10_OddArgCountThrowsAfterDesignEvent()
    {
        // One key with no value: the design event is recorded first, then reading the missing
        // value throws, so Kochava gets nothing.
        Assert.Throws<IndexOutOfRangeException>(() => Analytics.SendEvent("Game:Odd", "key"));
        Assert.Equal(new[] { "design:Game:Odd" }, GameAnalyticsSDK.GameAnalytics.Events);
        Assert.Empty(Kochava.Tracker.Events);
    }

    [Fact]
    public void J11_TypedKeysSurviveRestartListRawAndReset()
    {
        UserData.SetString("Name", "Ann");
        UserData.SetInt("Coins", 7);
        UserData.SetFloat("Volume", 0.5f);
        // Restart keeps the stored data, so the typed getters return what was set.
        World.Restart(GameAssembly);
        Assert.Equal("Ann", UserData.GetString("Name"));
        Assert.Equal(7, UserData.GetInt("Coins"));
        Assert.Equal(0.5f, UserData.GetFloat("Volume"));
        // Each entry is key, type tag, ';', value, '~' in insertion order; for example Coins is
        // stored as CoinsInt;7~.
        Assert.Equal("NameStr;Ann~CoinsInt;7~VolumeFlt;0.5~", UserData.GetRawData());
        Assert.Empty(Debug.Lines);
        World.Restart(GameAssembly);
        UserData.Reset(); // first access of this run
        // After Reset, a missing key gives the supplied default (-1 here) or an empty string, and
        // the raw data is empty.
        Assert.False(UserData.HasKey("Coins"));
        Assert.Equal(-1, UserData.GetInt("Coins", -1));
        Assert.Equal("", UserData.GetString("Name"));
        Assert.Equal("", UserData.GetRawData());
    }

    [Fact]
    public void J11_HasKeyNeedsRecordAndValue()
    {
        // HasKey needs both a UserData record and a PlayerPrefs value. A key set only through
        // PlayerPrefs fails, and so does a recorded key whose PlayerPrefs value was deleted.
        PlayerPrefs.SetInt("Unrecorded", 1);
        UserData.SetInt("Recorded", 1);
        Assert.False(UserData.HasKey("Unrecorded"));
        Assert.True(UserData.HasKey("Recorded"));
        PlayerPrefs.DeleteKey("Recorded");
        Assert.False(UserData.HasKey("Recorded"));
    }

    [Fact]
    public void J12_MenuMusicKeepsOneTrackAndFadesPerScene()
    {
        GameObject copy = null;
        // Each run of the builder records the object it created, so a later Menu load reveals the
        // second copy.
        Action menu = () => copy = Obj("MenuMusic", null, typeof(AudioSource), typeof(MenuMusic));
        World.RegisterScene("Game", () => Obj("Game"));
        World.RegisterScene("Love", () => Obj("Love"));
        Scene(menu, "Menu");
        var music = copy;
        var audio = music.GetComponent<AudioSource>();
        // Volume starts at 0 so the 2 s fade up to 0.1 can be seen.
        audio.volume = 0;
        World.StepSeconds(2);
        Assert.Equal(0.1f, audio.volume, 3);
        // In Game the music fades out: between 0.01 and 0.09 after 1 s, and 0 after 2 s.
        World.LoadScene("Game");
        World.StepSeconds(1);
        Assert.InRange(audio.volume, 0.01f, 0.09f);
        World.StepSeconds(1);
        Assert.Equal(0f, audio.volume, 3);
        // In Love it fades back up to 0.1.
        World.LoadScene("Love");
        World.StepSeconds(2);
        Assert.Equal(0.1f, audio.volume, 3);
        World.LoadScene("Game");
        World.StepSeconds(2);
        // Reloading Menu builds a second MenuMusic, which destroys itself while the first
        // survives. One track remains and fades back to 0.1.
        World.LoadScene("Menu");
        World.Step();
        Assert.True(copy == null);
        Assert.True(music != null);
        World.StepSeconds(2);
        Assert.Equal(0.1f, audio.volume, 3);
        Assert.Empty(World.Exceptions);
    }
}
