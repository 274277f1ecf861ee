/*
 * Checks the level list of the edit scene. It covers rows grouped under titles of ten, the typed
 * level folder and its return on the next start, thumbnail previews, the update button, row reuse
 * while scrolling, and the refusal to open a level when no path is set. Shown reads the level
 * numbers of the active rows, and Titles reads the group titles.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelListTests : EditorTest
{
    const string Content = "Canvas/Edit_MapLis/Scroll View/Content";

    /// <summary>The level numbers the shown rows carry.</summary>
    static string[] Shown()
    {
        // Without true, GetComponentsInChildren skips inactive rows, so only the rows on show are
        // read.
        return Obj(Content).GetComponentsInChildren<GALTEVIO.MapGarde>().Select(g => g.SetEditMapTemplate.MapIndex.ToString()).ToArray();
    }

    static string[] Titles()
    {
        return Obj(Content).GetComponentsInChildren<Text>().Where(t => t.name == "lb_title").Select(t => t.text).ToArray();
    }

    [Fact]
    public void ListShowsTheLevelsInGroupsOfTen()
    {
        Scene.Start("EditScene");
        // Without an update, thirty levels are listed.
        Assert.Equal(Enumerable.Range(1, 30).Select(i => i.ToString()), Shown());
        Assert.Equal(new[] { "第1-10关", "第11-20关", "第21-30关" }, Titles());
        // Level 11 starts a new line below the second title.
        float title2 = Obj(Content).GetComponentsInChildren<Text>().First(t => t.text == "第11-20关").rectTransform.parent.GetComponent<RectTransform>().anchoredPosition.y;
        // Row 10 holds level 11 and row 9 holds level 10. Since y grows upward, a smaller y means
        // lower on screen.
        Assert.True(Obj(Content + "/10").GetComponent<RectTransform>().anchoredPosition.y < title2);
        Assert.True(Obj(Content + "/9").GetComponent<RectTransform>().anchoredPosition.y > title2);
    }

    [Fact]
    public void TypedPathMakesTheFoldersLoadsThumbnailsAndIsRestored()
    {
        Directory.CreateDirectory(Path.Combine(Levels, "MapBrief"));
        // The thumbnail is named for key 1002, which belongs to row 1, so row 0 has none.
        File.WriteAllBytes(Path.Combine(Levels, "MapBrief", "level_1002.png"), new Texture2D(8, 6).EncodeToPNG());
        StartEditor();
        Assert.True(Directory.Exists(Path.Combine(Levels, "MapConfig")));
        Texture shown = Get<RawImage>(Content + "/1/sp_map").texture;
        Assert.Equal(8, shown.width);
        Assert.Null(Get<RawImage>(Content + "/0/sp_map").texture);
        // Read again, the previews replace the old ones, which are released.
        Do("type InputPath " + Levels);
        // Unity's == reports a destroyed object as null, so this checks that the old preview
        // texture was destroyed.
        Assert.True(shown == null);
        Assert.Equal(8, Get<RawImage>(Content + "/1/sp_map").texture.width);

        // The path is assigned to itself before the second start. The assertions then check that
        // the first start's path comes back and that MapConfig is that path plus "/MapConfig/".
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        Scene.Start("EditScene");
        Assert.Equal(Levels, Get<InputField>("InputPath").text);
        Assert.Equal(Levels + "/MapConfig/", EditMapLis.MapConfig);
    }

    [Fact]
    public void EmptyPathPutsThePreviousPathBackAndLogs()
    {
        StartEditor();
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        Scene.Start("EditScene");
        Do("type InputPath " + Path.Combine(Dir, "other"));
        Do("type InputPath");
        // The empty entry puts back the path typed before it and logs the error.
        Assert.Equal(Path.Combine(Dir, "other"), Get<InputField>("InputPath").text);
        Assert.Contains("Error: 关卡路径不能为空", Logs);
        Assert.Equal(Path.Combine(Dir, "other") + "/MapConfig/", EditMapLis.MapConfig);
    }

    [Fact]
    public void UpdateAddsTenLevelsKeptAcrossARestartAndScrollsToThem()
    {
        Scene.Start("EditScene");
        Do("click btn_update");
        // The wait covers the scroll down to the new levels.
        Do("wait 1.2");
        Assert.Equal(Enumerable.Range(1, 40).Select(i => i.ToString()), Shown());
        // Row 30, the first new row, has key 1031 (1001 + 30). Its top must lie inside the
        // viewport, at least 300 above the viewport's bottom edge.
        Assert.Equal("1031", Obj(Content + "/30").GetComponent<GALTEVIO.MapGarde>().SetEditMapTemplate.key);
        RectTransform content = Get<RectTransform>(Content);
        float top = -Get<RectTransform>(Content + "/30").anchoredPosition.y;
        Assert.InRange(top, content.anchoredPosition.y, content.anchoredPosition.y + Get<RectTransform>("Scroll View").rect.height - 300);

        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        Scene.Start("EditScene");
        Assert.Equal(40, Shown().Length);
    }

    [Fact]
    public void ScrollingReusesRowsForTheLevelsBelow()
    {
        Scene.Start("EditScene");
        for (int i = 0; i < 3; i++) Do("click btn_update");
        // Passing true counts inactive rows too: 60 levels are listed, yet only 40 rows exist.
        Assert.Equal(40, Obj(Content).GetComponentsInChildren<GALTEVIO.MapGarde>(true).Length);
        Do("drag \"Scroll View\" 0 5000");
        string[] shown = Shown();
        Assert.Equal(40, shown.Length);
        // After the drag the same 40 rows show later levels, including 60, and level 1 is no
        // longer shown.
        Assert.Contains("60", shown);
        Assert.DoesNotContain("1", shown);
    }

    [Fact]
    public void ChoosingALevelWithoutAPathOpensNothing()
    {
        Scene.Start("EditScene");
        // Without a path, selecting a level logs an error, no editor is created and the list
        // stays.
        Do("click btn_select");
        Assert.Contains("Error: 请先设置关卡路径", Logs);
        Assert.Null(Scene.Find(Editor));
        Assert.True(Obj("Canvas/Edit_MapLis").activeSelf);
    }
}
