/*
 * Drives the map editor through clicks, drags and typed text, then checks both what it shows and
 * what GetJson saves. Each test opens a level through OpenLevel, either new or with written json,
 * and reaches pieces by hierarchy path. Icon and Framed reach a piece's icon and its selection
 * frame under the edit parent, Row reaches a list row, and Saved parses the root array of the
 * saved level. In that array the guide and length entries come first, then the pig and the coin
 * pile, then any added pieces, so index 4 holds the first piece added after those four.
 */
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : EditorTest
{
    const string Parent = Editor + "/Edit/EditParent";
    /// <summary>
    /// Holds two settings entries and three pieces. The list shows only the pig, the coin pile and
    /// the fixed block, numbered 0 to 2. The guide entry sets the guide marker and the length entry
    /// fills the length field.
    /// </summary>
    const string Level = "{\"root\":[{\"name\":\"Edit_Guide\",\"guide\":\"1\"},{\"name\":\"Edit_Length\",\"three\":\"250\"},"
        + "{\"name\":\"Edit_Pig\",\"pos\":\"10|-500\",\"rotate\":\"15\"},{\"name\":\"Edit_FallCoin\",\"pos\":\"-20|400\",\"rotate\":\"0\",\"CoinCount\":\"12\"},"
        + "{\"name\":\"Edit_Fix07\",\"pos\":\"100|200\",\"rotate\":\"45\"}]}";

    static RectTransform Icon(string piece) { return Get<RectTransform>(Parent + "/" + piece + "(Clone)/ObjIcon"); }
    static bool Framed(string piece) { return Obj(Parent + "/" + piece + "(Clone)/Editor_Fixation").activeSelf; }
    /// <summary>
    /// The bracketed index picks the i-th row among siblings that share the clone name.
    /// </summary>
    static string Row(int i) { return Editor + "/Edit/ListPanel/ObjContent/TagerModel(Clone)[" + i + "]"; }
    static JsonData Saved(EditMapEditor editor) { return JsonMapper.ToObject(editor.GetJson())["root"]; }

    [Fact]
    public void NewLevelOpensWithAPigAndACoinPile()
    {
        OpenLevel();
        // Opened without written json, the level still starts with the pig and the coin pile as
        // rows 0 and 1. Index 0 is titled as level 1, and the level list is hidden.
        Assert.Equal(new[] { "0- 存钱罐", "1- 金币堆" }, Rows());
        Assert.Equal("第1关", Get<Text>("tx_level").text);
        Assert.False(Obj("Canvas/Edit_MapLis").activeSelf);
    }

    [Fact]
    public void SavedLevelOpensWithItsPieces()
    {
        OpenLevel(Level);
        Assert.Equal(new[] { "0- 存钱罐", "1- 金币堆", "2- 固定块" }, Rows());
        Assert.Equal(new Vector2(10, -500), Icon("Edit_Pig").anchoredPosition);
        Assert.Equal(45, Icon("Edit_Fix07").localEulerAngles.z, 3);
        Assert.True(Obj("tager_guide").activeSelf);
        Assert.Equal("250", Get<InputField>("sStar").text);
        // The coin count appears as the placeholder of the second angle field, the same field that
        // CoinCountComesFromTheSecondField types into.
        Assert.Equal("12", Get<Text>(Parent + "/Edit_FallCoin(Clone)/EditorLis(Clone)/SetAngle_02/Input_Angle_02/Placeholder").text);
    }

    [Fact]
    public void EachPieceSavesWhatItLoaded()
    {
        JsonData saved = Saved(OpenLevel(Level));
        JsonData given = JsonMapper.ToObject(Level)["root"];
        // The counts must match, but only the keys of the given json are compared. Keys the editor
        // adds on save therefore do not fail the test, and values are compared as strings.
        Assert.Equal(given.Count, saved.Count);
        for (int i = 0; i < given.Count; i++)
            foreach (string key in given[i].Keys)
                Assert.Equal(given[i][key].ToString(), saved[i][key].ToString());
    }

    [Fact]
    public void FixedBlockButtonAddsTheBlockAndSelectsIt()
    {
        OpenLevel();
        Do("click fixation_07");
        Assert.Equal("2- 固定块", Rows()[2]);
        Assert.True(Framed("Edit_Fix07"));
        Assert.False(Framed("Edit_Pig") || Framed("Edit_FallCoin"));
        // Index 4 is the first entry after the guide, length, pig and coin pile, so the new block
        // is saved right after them.
        Assert.Equal("Edit_Fix07", (string)Saved(Obj(Editor).GetComponent<EditMapEditor>())[4]["name"]);
    }

    [Fact]
    public void RowSelectsItsPieceAloneAndTheBackgroundClears()
    {
        OpenLevel();
        // Row 0 selects the pig: its frame and its own row highlight turn on, while the coin
        // pile's frame and row stay off.
        Do("click " + Row(0));
        Assert.True(Framed("Edit_Pig"));
        Assert.False(Framed("Edit_FallCoin"));
        Assert.True(Obj(Row(0) + "/Select").activeSelf);
        Assert.False(Obj(Row(1) + "/Select").activeSelf);
        Do("click BackGround");
        // A background click clears both the frame and the row highlight. The select button on the
        // piece's icon selects it just as its row does.
        Assert.False(Framed("Edit_Pig") || Obj(Row(0) + "/Select").activeSelf);
        Do("click " + Parent + "/Edit_FallCoin(Clone)/ObjIcon/btn_select");
        Assert.True(Framed("Edit_FallCoin"));
    }

    [Fact]
    public void DraggingTheFrameMovesResizesAndTurnsThePiece()
    {
        OpenLevel();
        Do("click fixation_01");
        RectTransform icon = Icon("Edit_Fix01");
        Do("drag Editor_Fixation 100 -50");
        Assert.Equal(new Vector2(100, -50), icon.anchoredPosition);
        // The corner follows the pointer about the fixed centre.
        Do("drag fix_size 40 20");
        // With the centre held, a corner drag of (40, 20) adds twice that to the size, so (280,
        // 100) means the block started at 200 by 60.
        Assert.Equal(new Vector2(280, 100), icon.sizeDelta);
        Assert.Equal(new Vector2(100, -50), icon.anchoredPosition);
        Do("drag fix_rotate -300 -40");
        // The turn is only bounded to a range, but the frame's angle must equal the icon's.
        Assert.InRange(icon.localEulerAngles.z, 60, 90);
        Assert.Equal(icon.localEulerAngles.z, Get<RectTransform>("Editor_Fixation").localEulerAngles.z);
    }

    [Fact]
    public void CentreMirrorAndTypedAngleChangeThePiece()
    {
        OpenLevel(Level);
        Do("click " + Row(2));
        RectTransform icon = Icon("Edit_Fix07");
        Do("click Mirroring");
        // Mirroring negates the x of (100, 200). Centered then zeroes x and keeps y, and the frame
        // moves with the icon.
        Assert.Equal(new Vector2(-100, 200), icon.anchoredPosition);
        Do("click Centered");
        Assert.Equal(new Vector2(0, 200), icon.anchoredPosition);
        Assert.Equal(icon.anchoredPosition, Get<RectTransform>("Editor_Fixation").anchoredPosition);
        Do("type Input_Angle_01 30");
        Assert.Equal(30, icon.localEulerAngles.z, 3);
        Assert.Equal("30", Get<Text>(Parent + "/Edit_Fix07(Clone)/EditorLis(Clone)/SetAngle_01/Input_Angle_01/Placeholder").text);
        // Non-numeric text leaves the angle at its last value of 30.
        Do("type Input_Angle_01 abc");
        Assert.Equal(30, icon.localEulerAngles.z, 3);
    }

    [Fact]
    public void CoinCountComesFromTheSecondField()
    {
        OpenLevel();
        Do("click " + Row(1));
        Do("type Input_Angle_02 25.7");
        // Row 1 is the coin pile, saved at index 3. A typed 25.7 is saved as "25", with the
        // fraction dropped.
        Assert.Equal("25", (string)Saved(Obj(Editor).GetComponent<EditMapEditor>())[3]["CoinCount"]);
    }

    [Fact]
    public void CopyMakesAnEqualPieceWithANewIndex()
    {
        EditMapEditor editor = OpenLevel(Level);
        Do("click " + Row(2));
        Do("click Copy");
        // The copy of block 2 takes index 3, and its saved entry at index 5 equals the original's
        // entry at index 4.
        Assert.Equal("3- 固定块", Rows()[3]);
        JsonData saved = Saved(editor);
        Assert.Equal(saved[4].ToJson(), saved[5].ToJson());
        // New blocks go behind the others, so the copy is the first of the two.
        Assert.True(Obj(Parent + "/Edit_Fix07(Clone)[0]/Editor_Fixation").activeSelf);
        Assert.False(Obj(Parent + "/Edit_Fix07(Clone)[1]/Editor_Fixation").activeSelf);
    }

    [Fact]
    public void DeleteRemovesThePieceAndItsRowAndFreesTheIndex()
    {
        EditMapEditor editor = OpenLevel(Level);
        Do("click fixation_02");
        Do("click fixation_03");
        Do("click " + Row(2));
        Do("click DestroyLine");
        // The blocks from fixation_02 and fixation_03 got indices 3 and 4. Deleting the block at
        // index 2 leaves them as 3 and 4 rather than renumbering them.
        Assert.Equal(new[] { "0- 存钱罐", "1- 金币堆", "3- 固定块", "4- 固定块" }, Rows());
        Assert.Null(Scene.Find(Parent + "/Edit_Fix07(Clone)"));
        // The largest free index below the count is taken first.
        Do("click fixation_04");
        // Four rows remain and index 2 is the only free one below four, so the new block takes 2.
        Assert.Equal("2- 固定块", Rows()[4]);
        // Seven saved entries minus the guide and length entries leave five pieces.
        Assert.Equal(5, Saved(editor).Count - 2);
    }

    [Fact]
    public void GuideToggleShowsTheGuideAndSavesIt()
    {
        EditMapEditor editor = OpenLevel();
        Do("click Btn_Guide");
        Assert.True(Obj("tager_guide").activeSelf);
        // The guide flag is saved as "1" or "0" in the first entry.
        Assert.Equal("1", (string)Saved(editor)[0]["guide"]);
        Do("click Btn_Guide");
        Assert.False(Obj("tager_guide").activeSelf);
        Assert.Equal("0", (string)Saved(editor)[0]["guide"]);
    }

    [Fact]
    public void LengthFieldSetsTheSavedLimit()
    {
        EditMapEditor editor = OpenLevel();
        Assert.False(Obj("length").activeSelf);
        Do("click Btn_SetLength");
        Do("type sStar 320");
        // The limit is saved under "three" in the second entry, and non-numeric text saves "0".
        Assert.Equal("320", (string)Saved(editor)[1]["three"]);
        Do("type sStar many");
        Assert.Equal("0", (string)Saved(editor)[1]["three"]);
    }

    [Fact]
    public void ListPanelSlidesOutAndBack()
    {
        OpenLevel();
        RectTransform panel = Get<RectTransform>("ListPanel");
        Do("click Btn_ShowPanel");
        // The wait lets the slide finish before the position is read. Slid out, the panel sits its
        // own width to the right.
        Do("wait 0.4");
        Assert.Equal(panel.sizeDelta.x, panel.anchoredPosition.x);
        Do("click Btn_ShowPanel");
        Do("wait 0.4");
        Assert.Equal(0, panel.anchoredPosition.x);
    }

    [Fact]
    public void PaletteTabsSwapTheButtonSets()
    {
        OpenLevel();
        // At start the solid palette shows and the other tab is masked. Each tab button swaps
        // which scroll is shown and which mask is on.
        Assert.True(Obj("SolidScroll").activeSelf && Obj("sp_other_mask").activeSelf);
        Assert.False(Obj("OtherScroll").activeSelf);
        Do("click btn_other");
        Assert.True(Obj("OtherScroll").activeSelf && Obj("sp_solid_mask").activeSelf);
        Assert.False(Obj("SolidScroll").activeSelf || Obj("sp_other_mask").activeSelf);
        Do("click btn_solid");
        Assert.True(Obj("SolidScroll").activeSelf);
    }

    [Fact]
    public void AdaptiveToggleShowsTheOverlay()
    {
        OpenLevel();
        Assert.False(Obj("Canvas/Adaptive").activeSelf);
        Do("click Btn_Adaptive");
        Assert.True(Obj("Canvas/Adaptive").activeSelf);
        Do("click Btn_Adaptive");
        Assert.False(Obj("Canvas/Adaptive").activeSelf);
    }

    [Fact]
    public void CloseWithoutSavingGoesBackToTheList()
    {
        OpenLevel();
        Do("click fixation_05");
        Do("click Btn_Adaptive");
        Do("click Btn_close");
        Assert.True(Obj("CloseTips").activeSelf);
        Do("click Close");
        // Confirming the prompt destroys the editor, shows the list again and hides the adaptive
        // overlay that the test had opened.
        Assert.Null(Scene.Find(Editor));
        Assert.True(Obj("Canvas/Edit_MapLis").activeSelf);
        Assert.False(Obj("Canvas/Adaptive").activeSelf);
        // OpenLevel without json uses index 0, which is key 1001, so the missing file means the
        // added block was never written.
        Assert.False(File.Exists(LevelFile("1001")));
    }
}
