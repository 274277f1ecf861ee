/*
 * Each test drives the level editor through the shared EditorTest base with Do command strings
 * ("click", "drag", "type", "wait"), then checks scene objects and the level JSON that GetJson
 * returns. Add opens a new level and adds one piece from the Other tab. Nodes parses that JSON and
 * filters the root array by piece name. CopyDeleteReload builds on Nodes for the copy, delete,
 * save and reopen round trip that most tests end with, and hands back the reloaded node for field
 * checks. The prefab test points the working directory at Dir, where it writes two empty images
 * into a scene folder, and restores the old directory in finally.
 */
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Editor pieces, part 2: portal, air fan, rocket, conveyor, mount point, antigravity, prefab,
/// spine, text and pen hints, each added from its palette button, edited, copied, deleted, saved and
/// loaded back.</summary>
public class PiecesPart2Tests : EditorTest
{
    /// <summary>
    /// Every piece path below is this root, then the clone's name, then a child path inside the
    /// piece.
    /// </summary>
    private const string Parent = Editor + "/Edit/EditParent/";

    /// <summary>Opens a new level and adds a piece from the Other tab of the palette.</summary>
    private EditMapEditor Add(string button)
    {
        // OpenLevel with no argument opens a new level; the test code keeps using the editor
        // returned here.
        EditMapEditor editor = OpenLevel();
        Do("click btn_other");
        // The piece added here stays selected, which CopyDeleteReload relies on when it clicks
        // Copy without selecting anything.
        Do("click " + button);
        return editor;
    }

    /// <summary>
    /// Gives the nodes in the order they sit in the saved root array, or an empty array when none
    /// has the name.
    /// </summary>
    private static JsonData[] Nodes(EditMapEditor editor, string name)
    {
        // The level is saved and parsed again on each call, so counts always reflect the editor's
        // current state.
        JsonData root = JsonMapper.ToObject(editor.GetJson())["root"];
        return Enumerable.Range(0, root.Count).Select(i => root[i]).Where(n => n["name"].ToString() == name).ToArray();
    }

    /// <summary>Copies the selected (last added) piece, checks the copy saves the same, deletes the copy,
    /// then saves, opens the level again and checks that it saves the same. Returns the piece's node.</summary>
    private JsonData CopyDeleteReload(EditMapEditor editor, string name)
    {
        // Counted before Copy, so the later checks can tell that exactly one node was added and
        // then one removed.
        int count = Nodes(editor, name).Length;
        Do("click Copy");
        JsonData[] nodes = Nodes(editor, name);
        Assert.Equal(count + 1, nodes.Length);
        // The copy comes last and the original just before it; with one portal, count is 1, so
        // nodes[0] and nodes[1] must serialise to the same JSON text.
        Assert.Equal(nodes[count - 1].ToJson(), nodes[count].ToJson());
        // The node count must return to the value taken before Copy, which shows that exactly one
        // piece was removed.
        Do("click DestroyLine");
        Assert.Equal(count, Nodes(editor, name).Length);
        string json = editor.GetJson();
        // The editor variable is replaced so that Nodes reads the reopened level and not the one
        // that was saved.
        editor = OpenLevel(json);
        // Exact text equality means loading and saving again must reproduce every field and its
        // order.
        Assert.Equal(json, editor.GetJson());
        return Nodes(editor, name).Last();
    }

    /// <summary>
    /// Reads one field of a node as a string, so the tests can compare saved values as text.
    /// </summary>
    private static string S(JsonData node, string key) { return node[key].ToString(); }

    [Fact]
    public void PortalPairFrameMovesTheClickedPortalAndEachFieldTurnsItsPortal()
    {
        EditMapEditor editor = Add("add_13");
        string p = Parent + "Edit_Portal(Clone)/";
        // Clicking the second portal hides the first portal's frame, so only the clicked portal's
        // frame can be moved.
        Do("click " + p + "Portal_02");
        Assert.False(Obj(p + "Editor_Fixation_01").activeSelf);
        Do("drag " + p + "Editor_Fixation_02 50 -100");
        Do("type Input_Angle_01 30");
        Do("type Input_Angle_02 45");
        Do("click Mirroring");
        JsonData node = CopyDeleteReload(editor, "Edit_Portal");
        // The expected values fit the second portal starting at 300|200: the drag moves it to
        // 350|100, Mirroring flips x to give -350|100, and the untouched first portal ends at
        // -300|200. The typed angles survive both the mirror and the reload.
        Assert.Equal("-300|200 -350|100 30 45", S(node, "linepos01") + " " + S(node, "linepos02") + " " + S(node, "rotate01") + " " + S(node, "rotate02"));
    }

    [Fact]
    public void PortalSkinComesFromTheLevelFileAndIsSavedBack()
    {
        // The texture field sets the skin; the test checks the second portal's image and the value
        // saved back.
        string json = "{\"root\":[{\"name\":\"Edit_Portal\",\"texture\":\"Editor_Portal3\",\"linepos01\":\"-300|200\",\"linepos02\":\"300|200\",\"rotate01\":\"0\",\"rotate02\":\"90\"}]}";
        EditMapEditor editor = OpenLevel(json);
        Assert.Equal("Editor_Portal3", Get<RawImage>(Parent + "Edit_Portal(Clone)/Portal_02/sp_p_02").texture.name);
        Assert.Equal("Editor_Portal3", S(Nodes(editor, "Edit_Portal")[0], "texture"));
    }

    [Fact]
    public void AirFanIconFollowsItsFrameAndTheSecondFrameSizesTheWindArea()
    {
        EditMapEditor editor = Add("add_14");
        string p = Parent + "Edit_AirFan(Clone)/";
        // Moving the main frame changes only pos, which records the drag of 100, 50 exactly.
        Do("drag " + p + "Editor_Fixation 100 50");
        Do("drag " + p + "ObjIcon/Editor_Fixation_01/fix_size 100 -50");
        Do("type Input_Angle_01 90");
        // Clicking the background deselects the fan and hides its wind area; btn_select shows the
        // area again and reselects the fan, so CopyDeleteReload's Copy acts on it.
        Do("click BackGround");
        Assert.False(Obj(p + "ObjIcon/area").activeSelf);
        Do("click " + p + "ObjIcon/btn_select");
        Assert.True(Obj(p + "ObjIcon/area").activeSelf);
        JsonData node = CopyDeleteReload(editor, "Edit_AirFan");
        Assert.Equal("600|100 100|50 90", S(node, "area") + " " + S(node, "pos") + " " + S(node, "rotate"));
    }

    [Fact]
    public void RocketTakesPositionAndAngleFromItsFrame()
    {
        EditMapEditor editor = Add("add_15");
        string p = Parent + "Edit_Rocket(Clone)/";
        Do("drag " + p + "Editor_Fixation 120 -40");
        Do("drag " + p + "Editor_Fixation/fix_size 200 200");
        Do("type Input_Angle_01 30");
        // After the size handle is dragged by 200, 200, the icon is still expected to be 80 by
        // 160, and the saved node is checked only for pos and rotate.
        Assert.Equal(new Vector2(80, 160), Get<RectTransform>(p + "ObjIcon").sizeDelta);
        JsonData node = CopyDeleteReload(editor, "Edit_Rocket");
        Assert.Equal("120|-40 30", S(node, "pos") + " " + S(node, "rotate"));
    }

    [Fact]
    public void ConveyorSecondFieldSetsItsSpeedAndTheBeltScroll()
    {
        EditMapEditor editor = Add("add_16");
        string p = Parent + "Edit_Conveyor(Clone)/";
        // The second field holds the friction, and the belt speed is twice the typed value: 1.5
        // gives 3.
        Do("type Input_Angle_02 1.5");
        Assert.Equal(3f, Get<RawImageMove>(p + "ObjIcon").VerticalSpeed);
        float y = Get<RawImage>(p + "ObjIcon").uvRect.y;
        Do("wait 0.1");
        // At speed 3, 0.1 s of waiting moves the texture 0.3; Mathf.Repeat wraps the difference
        // into 0 to 1, so the check still holds if the offset passes 1.
        Assert.Equal(0.3f, Mathf.Repeat(Get<RawImage>(p + "ObjIcon").uvRect.y - y, 1), 3);
        Do("drag " + p + "Editor_Fixation/fix_size 100 20");
        JsonData node = CopyDeleteReload(editor, "Edit_Conveyor");
        // The saved friction keeps the typed 1.5, and the size comes from the handle drag.
        Assert.Equal("1.5 600|100 0|0 0", S(node, "friction") + " " + S(node, "size") + " " + S(node, "pos") + " " + S(node, "rotate"));
        // After the reload the belt speed is still 3, so the speed is worked out again from the
        // saved friction.
        Assert.Equal(3f, Get<RawImageMove>(p + "ObjIcon").VerticalSpeed);
    }

    [Fact]
    public void MountPointTakesOnlyThePositionFromItsFrame()
    {
        EditMapEditor editor = Add("add_17");
        string p = Parent + "Edit_MountPoint(Clone)/";
        Do("drag " + p + "Editor_Fixation 100 50");
        // The rotate handle is dragged, but the icon keeps angle 0 and no rotate key is saved.
        Do("drag " + p + "Editor_Fixation/fix_rotate 100 -60");
        Assert.Equal(0f, Obj(p + "ObjIcon").transform.localEulerAngles.z);
        JsonData node = CopyDeleteReload(editor, "Edit_MountPoint");
        Assert.Equal("100|50", S(node, "pos"));
        Assert.False(node.ContainsKey("rotate"));
    }

    [Fact]
    public void AntigravityAreaIsSizedByItsFrameAndLiesBehindThePieces()
    {
        EditMapEditor editor = Add("add_18");
        string p = Parent + "Edit_Antigravity(Clone)/";
        // The new area is the first child of Parent, so uGUI draws it before the pieces that are
        // its siblings, which puts it behind them.
        Assert.Equal("Edit_Antigravity(Clone)", Obj(Parent).transform.GetChild(0).name);
        Do("drag " + p + "Editor_Fixation/fix_size 100 50");
        Do("type Input_Angle_01 15");
        JsonData node = CopyDeleteReload(editor, "Edit_Antigravity");
        Assert.Equal("600|400 0|0 15", S(node, "size") + " " + S(node, "pos") + " " + S(node, "rotate"));
    }

    [Fact]
    public void PrefabChosenFromTheSceneFolderListMovesAndTurnsWithItsFrame()
    {
        // The prefab list is filled from this folder under Dir; the two empty images give the
        // names bush and rock.
        string scene = Path.Combine(Dir, "Assets", "[UnpackedResources]", "Scattered UI", "Game", "Scene");
        Directory.CreateDirectory(scene);
        File.WriteAllBytes(Path.Combine(scene, "bush.png"), new byte[0]);
        File.WriteAllBytes(Path.Combine(scene, "rock.png"), new byte[0]);
        string cwd = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(Dir);
        try
        {
            EditMapEditor editor = Add("add_10");
            string p = Parent + "Edit_Prefab(Clone)/";
            Transform list = Obj(p + "EditorLis/TrackContent").transform;
            // The list order is not fixed, so the names are sorted before they are compared and
            // the index of rock is looked up.
            Assert.Equal(new[] { "bush", "rock" }, Enumerable.Range(0, 2).Select(i => list.GetChild(i).Find("name").GetComponent<Text>().text).OrderBy(s => s));
            int rock = list.GetChild(0).Find("name").GetComponent<Text>().text == "rock" ? 0 : 1;
            // The bracket index picks one of the TrackModel clones, which share a name.
            Do("click " + p + "EditorLis/TrackContent/TrackModel(Clone)[" + rock + "]/btn_select");
            // Choosing an entry closes the list; the icon size, the new instance's position and
            // the saved name and position are then checked.
            Assert.False(Obj(p + "EditorLis").activeSelf);
            Assert.Equal(new Vector2(200, 140), Get<RectTransform>(p + "Icon_image").sizeDelta);
            Do("drag " + p + "Editor_Fixation 100 50");
            Do("drag " + p + "Editor_Fixation/fix_rotate -50 -60");
            Assert.Equal(new Vector3(100, 50, 0), Obj(p + "P_rock(Clone)").transform.localPosition);
            Do("click " + p + "Editor_Fixation/fix_setting");
            JsonData node = CopyDeleteReload(editor, "Edit_Prefab");
            Assert.Equal("rock 100|50", S(node, "prefab_name") + " " + S(node, "pos"));
            // Only a nonzero rot is checked after the rotate drag, not its exact value.
            Assert.NotEqual("0", S(node, "rot"));
        }
        finally
        {
            // The old working directory is put back even when an assert fails, so the change does
            // not carry over to other tests.
            Directory.SetCurrentDirectory(cwd);
        }
    }

    [Fact]
    public void SpineChosenFromTheListIsDraggedAndItsTargetMarkerPlaced()
    {
        EditMapEditor editor = Add("add_spine");
        string p = Parent + "Edit_Spine(Clone)/";
        // List entry 4 is expected to load the instance named level_1005(Clone) at a scale of 50.
        Do("click " + p + "Editor_Prefab/TrackScroll/TrackContent/4/btn_select");
        Assert.False(Obj(p + "Editor_Prefab").activeSelf);
        Transform spine = Obj(p + "level_1005(Clone)").transform;
        Assert.Equal(50f, spine.localScale.x);
        Do("drag " + p + "Drag_Spine 100 -50");
        Assert.Equal(new Vector3(100, -50, 0), spine.localPosition);
        Do("drag " + p + "Target_Fixation 0 100");
        Do("drag " + p + "Target_Fixation/fix_rotate 100 -40");
        Do("click Mirroring");
        JsonData node = CopyDeleteReload(editor, "Edit_Spine");
        // linepos is the Drag_Spine drag of 100, -50 with x flipped by Mirroring; the target
        // marker's position and a nonzero target_rot are saved separately.
        Assert.Equal("1005 -100|-50 0|-300", S(node, "path") + " " + S(node, "linepos") + " " + S(node, "target_pos"));
        Assert.NotEqual("0", S(node, "target_rot"));
        // The reloaded instance is expected to carry a Collider2D found under the name guadian.
        Assert.NotNull(WJUtils.FindComponent<Collider2D>(Obj(p + "level_1005(Clone)"), "guadian"));
    }

    [Fact]
    public void TextHintChosenFromTheListShowsItsStringAndIsDragged()
    {
        EditMapEditor editor = Add("add_11");
        string p = Parent + "Edit_TipsText(Clone)/";
        // List rows show the localised string for their key, so row 1 and the chosen instance's
        // child named @1106 must match Common.GetString.
        Assert.Equal(Common.GetString("@1106"), Get<Text>(p + "Editor_Prefab/TrackScroll/TrackContent/1/name").text);
        Do("click " + p + "Editor_Prefab/TrackScroll/TrackContent/1/btn_select");
        Text text = Get<Text>(p + "text_level_1010(Clone)/@1106");
        Assert.Equal(Common.GetString("@1106"), text.text);
        Do("drag " + p + "dragmask 100 -200");
        Do("click Mirroring");
        // A drag of 100, -200, mirrored in x, gives -100|-200 on screen and in the save.
        Assert.Equal(new Vector2(-100, -200), text.rectTransform.anchoredPosition);
        JsonData node = CopyDeleteReload(editor, "Edit_TipsText");
        Assert.Equal("text_level_1010 -100|-200", S(node, "prefab_name") + " " + S(node, "pos"));
    }

    [Fact]
    public void PenHintChosenFromTheListPlaysItsAnimationAndSelectsOnClick()
    {
        EditMapEditor editor = Add("add_12");
        string p = Parent + "Edit_TipsPen(Clone)/";
        Do("click " + p + "Editor_Prefab/TrackScroll/TrackContent/2/btn_select");
        StringWriter tree = new StringWriter();
        // Scene.Tree writes the instance's hierarchy as text; the test checks that it reports the
        // pen_circle animation playing.
        Scene.Tree(Obj(p + "pen_circle(Clone)"), tree);
        Assert.Contains("plays pen_circle", tree.ToString());
        // The pen's list appears only while the pen is selected; clicking its sprite selects it
        // again before the round trip.
        Do("click BackGround");
        Assert.False(Obj(p + "EditorLis(Clone)").activeSelf);
        Do("click " + p + "pen_circle(Clone)/sp_pen");
        Assert.True(Obj(p + "EditorLis(Clone)").activeSelf);
        Assert.Equal("pen_circle", S(CopyDeleteReload(editor, "Edit_TipsPen"), "prefab_name"));
    }

    [Theory]
    [InlineData("add_10", "Edit_Prefab(Clone)/EditorLis/PrefabName", "bush", "P_bush(Clone)", "Edit_Prefab")]
    [InlineData("add_11", "Edit_TipsText(Clone)/PrefabName", "text_level_1019", "text_level_1019(Clone)", "Edit_TipsText")]
    public void TypedNameLoadsItsPrefabAndOneWithoutAPrefabLogsAndKeepsThePiece(string button, string field, string name, string loaded, string piece)
    {
        EditMapEditor editor = Add(button);
        // With nothing loaded yet, the piece saves too.
        Assert.Equal("", S(Nodes(editor, piece)[0], "prefab_name"));
        Do("type " + Parent + field + " " + name);
        Obj(Parent + piece + "(Clone)/" + loaded);
        // The saved level is kept from before the unknown name is typed, to show afterwards that
        // it did not change.
        string json = editor.GetJson();
        Do("type " + Parent + field + " nothing");
        // An unknown name logs an error, while the child loaded before stays in place and the
        // saved JSON, prefab_name included, stays the same.
        Assert.Contains("Error: 没有这个物体的预制", Logs);
        Obj(Parent + piece + "(Clone)/" + loaded);
        Assert.Equal(json, editor.GetJson());
    }

    [Fact]
    public void SpineKeyWithoutACharacterLogsAndKeepsThePicker()
    {
        EditMapEditor editor = Add("add_spine");
        string p = Parent + "Edit_Spine(Clone)/";
        // A spine key with no character logs an error and leaves the picker open, so another key
        // can be typed.
        Do("type " + p + "Editor_Prefab/SpineName 1053");
        Assert.Contains("Error: 没有这个动画", Logs);
        Assert.True(Obj(p + "Editor_Prefab").activeSelf);
        Do("type " + p + "Editor_Prefab/SpineName 1061");
        // Key 1061 loads an instance with no child named effect, and the piece saves 1061 as its
        // path.
        Assert.Null(WJUtils.FindGameObjectByNameInAllChildren(Obj(p + "level_1061(Clone)"), "effect"));
        Assert.Equal("1061", S(Nodes(editor, "Edit_Spine")[0], "path"));
    }
}
