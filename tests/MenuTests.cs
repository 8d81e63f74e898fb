using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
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
        World.RegisterScene("OpeningCutscene", () => Obj("Cutscene"));
        Scene(() => { Obj("Camera", null, typeof(Camera)); StartButton(); }, "Menu");
        var start = GameObject.Find("StartBtn");
        World.StepSeconds(0.25f);
        Assert.True(start.transform.localScale.x > 1.01f);
        World.Click(start);
        World.StepSeconds(0.6f);
        Assert.Equal("OpeningCutscene", SceneManager.GetActiveScene().name);
        Assert.Contains("design:Menu:Start", GameAnalyticsSDK.GameAnalytics.Events);
        Assert.Empty(World.Exceptions);
    }

    [Fact]
    public void J01_ContinueWithSaveShowsLabelAndLoadsGame()
    {
        UserData.SetInt("SaveState", 1);
        World.RegisterScene("Game", () => Obj("Game"));
        Scene(() => { Obj("Camera", null, typeof(Camera)); StartButton(); }, "Menu");
        var start = GameObject.Find("StartBtn");
        World.Step();
        Assert.Equal("继续", start.GetComponent<TextMesh>().text);
        World.Click(start);
        World.StepSeconds(0.3f);
        Assert.True(GameObject.Find("Loading").GetComponent<TextMesh>().color.a > 0.2f);
        World.StepSeconds(0.3f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Contains("design:Menu:Continue", GameAnalyticsSDK.GameAnalytics.Events);
    }
}
