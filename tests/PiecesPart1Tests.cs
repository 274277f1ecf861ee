/*
 * Builds each piece of this group in a new or loaded level, drags its handles, types into its
 * fields, and checks both the scene objects and the entries GetJson saves. Add opens a new level
 * and presses a palette button, switching to the other tab for every piece but the solid. P
 * addresses the n-th clone of a piece, Count counts clones including inactive ones, and Points
 * reads a line's positions. Most tests end with CopyDeleteAndReload, which copies and deletes the
 * selected piece, then reopens the saved json and requires the same json back. Since the guide,
 * length, pig and coin pile come first, the piece under test is saved at index 4.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The line, trajectory, solid, guide path, arc hint, rubber band, image and no-draw pieces.</summary>
public class PiecesPart1Tests : EditorTest
{
    const string Parent = Editor + "/Edit/EditParent";
    static string P(string piece, int n = 0) { return Parent + "/" + piece + "(Clone)[" + n + "]"; }
    static EditMapEditor Ed() { return Obj(Editor).GetComponent<EditMapEditor>(); }
    static JsonData Saved() { return JsonMapper.ToObject(Ed().GetJson())["root"]; }
    /// <summary>
    /// Passing true counts inactive clones too, so a hidden piece is still counted.
    /// </summary>
    static int Count(string piece) { return Obj(Parent).GetComponentsInChildren<Transform>(true).Count(t => t.name == piece + "(Clone)"); }
    static Vector3[] Points(string line) { LineRenderer r = Get<LineRenderer>(line); Vector3[] p = new Vector3[r.positionCount]; r.GetPositions(p); return p; }
    /// <summary>
    /// Compares within 0.01, for points computed along curves where exact float equality is not
    /// expected.
    /// </summary>
    static void Near(Vector2 want, Vector2 got) { Assert.True(Vector2.Distance(want, got) < 0.01f, want + " != " + got); }

    /// <summary>A new level with the piece added from its palette button (the solids' tab is shown first).</summary>
    string Add(string button, string piece)
    {
        OpenLevel();
        // The palette opens on the solids tab, so every other piece needs the other tab first.
        if (piece != "Edit_SolidObj") Do("click btn_other");
        Do("click " + button);
        return P(piece);
    }

    /// <summary>Copy makes a piece equal to the selected one (the first after the pig and the coin pile), delete takes
    /// the copy away, and the level saved and loaded back is equal.</summary>
    void CopyDeleteAndReload(string piece, string openPanel = null)
    {
        // n is the entry count before the copy, so the copy is expected at index n, equal to entry
        // 4.
        int n = Saved().Count, pieces = Count(piece);
        // Copy and DestroyLine may sit on a settings panel, whose button is clicked only while the
        // needed button is not active in the hierarchy.
        if (openPanel != null && !Obj("Copy").activeInHierarchy) Do("click " + openPanel);
        Do("click Copy");
        JsonData copied = Saved();
        Assert.Equal(copied[4].ToJson(), copied[n].ToJson());
        Assert.Equal(pieces + 1, Count(piece));
        if (openPanel != null && !Obj("DestroyLine").activeInHierarchy) Do("click " + openPanel);
        Do("click DestroyLine");
        Assert.Equal(n, Saved().Count);
        Assert.Equal(pieces, Count(piece));
        string json = Ed().GetJson();
        // OpenLevel writes the json to the level file before opening it, so this reopens exactly
        // what was saved.
        OpenLevel(json);
        Assert.Equal(json, Ed().GetJson());
    }

    [Fact]
    public void LineIsMovedWidenedTexturedLoopedGivenCollidersAndABody()
    {
        string piece = Add("add_01", "Edit_Line"), line = piece + "/Line";
        // AllMove carries the whole line, so the line's anchored position follows the drag.
        Do("drag " + piece + "/AllMove 100 -50");
        Assert.Equal(new Vector2(100, -50), Get<RectTransform>(line).anchoredPosition);
        Do("click OpenEditorLis");
        Do("slide LineWidth 0.5");
        Do("click black");
        Do("click Toggle_IsLoop");
        Do("click Toggle_Rigidbody");
        // With no collider, the body toggle adds no Rigidbody2D.
        Assert.Null(Get<Rigidbody2D>(line));
        Do("click Toggle_IsCollider");
        Do("click Toggle_Rigidbody");
        LineRenderer r = Get<LineRenderer>(line);
        // The slider value 0.5 becomes a width of 50 at both ends.
        Assert.Equal(50, r.startWidth);
        Assert.Equal(50, r.endWidth);
        Assert.Equal("black", r.material.mainTexture.name);
        Assert.True(r.loop);
        // Once the collider is on, the body exists but is not simulated in the editor.
        Assert.False(Get<Rigidbody2D>(line).simulated);
        // Two points: the segment and, for the loop, the segment back.
        Assert.Equal(2, Obj(line).GetComponentsInChildren<CapsuleCollider2D>().Length);
        Do("click Toggle_IsCollider");
        Assert.Empty(Obj(line).GetComponentsInChildren<CapsuleCollider2D>());
        Assert.Null(Get<Rigidbody2D>(line));
        // Turning the collider off removes the capsules and the body and unticks the body toggle,
        // so both toggles are turned on again, in order, before the round trip.
        Assert.False(Get<Toggle>("Toggle_Rigidbody").isOn);
        Do("click Toggle_IsCollider");
        Do("click Toggle_Rigidbody");
        CopyDeleteAndReload("Edit_Line", "OpenEditorLis");
        // The moved position survives the reload.
        Assert.Equal(new Vector2(100, -50), Get<RectTransform>(P("Edit_Line") + "/AllMove").anchoredPosition);
    }

    [Fact]
    public void LineTypesGiveTheirDefaultPointsAndHandles()
    {
        string piece = Add("add_01", "Edit_Line"), line = piece + "/Line";
        Do("click OpenEditorLis");
        Vector2[] Pts() { return Points(line).Select(p => (Vector2)p).ToArray(); }
        bool Framed() { return Obj(piece + "/Editor_Fixation").activeSelf; }
        Do("choose Dropdown 1");
        // Type 1 gives three points in a closed loop, with point handles and without a frame.
        Assert.Equal(new[] { new Vector2(100, 0), new Vector2(-100, -100), new Vector2(100, -100) }, Pts());
        Assert.True(Get<LineRenderer>(line).loop && !Framed() && Obj(line + "/EditorPoint").activeSelf);
        Do("choose Dropdown 2");
        Assert.Equal(new[] { new Vector2(-200, 0), new Vector2(200, 0) }, Pts());
        Assert.False(Get<LineRenderer>(line).loop);
        Do("choose Dropdown 4");
        Assert.Equal(new[] { new Vector2(-100, 100), new Vector2(100, 100), new Vector2(100, -100), new Vector2(-100, -100) }, Pts());
        // Type 4 is a square of four corners edited through the frame, and both its point handles
        // and its move handle are hidden.
        Assert.True(Framed() && !Obj(line + "/EditorPoint").activeSelf && !Obj(piece + "/AllMove").activeSelf);
        Do("choose Dropdown 3");
        Assert.Equal(3, Pts().Length);
        Do("choose Dropdown 5");
        Vector2[] circle = Pts();
        // The circle has 103 points at radius 50, starting at (0, 50), and point 102 repeats point
        // 2, so the drawn ring runs past its start. IsEqual is set on its frame.
        Assert.Equal(103, circle.Length);
        Assert.Equal(new Vector2(0, 50), circle[0]);
        Assert.Equal(circle[2], circle[102]);
        Assert.All(circle, p => Assert.Equal(50, p.magnitude, 3));
        Assert.True(Get<EditFixation>(piece + "/Editor_Fixation").IsEqual);
        // The first entry is a prompt: it is refused and the type stays.
        Do("choose Dropdown 0");
        Assert.Contains("Error: 禁选项", Logs);
        // The dropdown still shows entry 5, and the piece keeps the CircleLine type.
        Assert.Equal(5, Get<Dropdown>("Dropdown").value);
        Assert.Equal(EditDrawLine.LineType.CircleLine, Get<EditDrawLine>(piece).E_LineType);
    }

    [Fact]
    public void LinePointsAreAddedMovedTypedAndDeleted()
    {
        string piece = Add("add_01", "Edit_Line"), points = piece + "/Line/EditorPoint/";
        Do("click " + points + "0");
        Do("click RightAdd");
        Do("click " + points + "0");
        Do("click LeftAdd");
        // RightAdd on point 0 inserts a point 60 to its right, at -140. LeftAdd on the same point
        // 0 then inserts a point 60 to its left, at -260.
        Assert.Equal(new Vector3[] { new Vector2(-260, 0), new Vector2(-200, 0), new Vector2(-140, 0), new Vector2(200, 0) }, Points(piece + "/Line"));
        Do("drag " + points + "3 0 100");
        Do("click " + points + "2");
        Do("type Input_x 50");
        Do("type Input_y 30");
        Do("type Input_y");
        // Point 2 is the one being edited, so point 3's own field still shows the 100 from its
        // drag.
        Assert.Equal("100", Get<InputField>(points + "3/PointEditPanel/Input_y").text);
        Do("click " + points + "0");
        Do("click Destroy");
        // Deleting point 0 drops the point at -260. The point that was at -140 is now (50, 0): x
        // comes from the typed 50, and after the empty entry y is 0, not 30. The last point sits
        // at (200, 100) from its drag.
        Assert.Equal(new Vector3[] { new Vector2(-200, 0), new Vector2(50, 0), new Vector2(200, 100) }, Points(piece + "/Line"));
        // With three points left, handle 3 is gone.
        Assert.Null(Scene.Find(points + "3"));
        Do("click " + points + "1");
        Do("type Input_x abc");
        Assert.Contains(Logs, l => l.Contains("FormatException"));
    }

    [Fact]
    public void ShapesFollowTheFrameAndCollidersWrapTheStroke()
    {
        string piece = Add("add_01", "Edit_Line"), line = piece + "/Line";
        Do("click OpenEditorLis");
        Do("choose Dropdown 4");
        Do("click Toggle_IsCollider");
        Do("drag " + piece + "/Editor_Fixation 50 25");
        Do("drag " + piece + "/Editor_Fixation/fix_size 50 -25");
        // The frame drag moves the line to (50, 25). The corner drag of (50, -25) adds 100 to the
        // width and takes 50 from the height, so the 200 by 200 square becomes 300 by 150, with
        // corners at ±150, ±75.
        Assert.Equal(new Vector2(50, 25), Get<RectTransform>(line).anchoredPosition);
        Assert.Equal(new Vector3[] { new Vector2(-150, 75), new Vector2(150, 75), new Vector2(150, -75), new Vector2(-150, -75) }, Points(line));
        // The outline lies half the stroke width (20) outside the corners.
        Assert.Equal(new[] { new Vector2(-160, 85), new Vector2(160, 85), new Vector2(160, -85), new Vector2(-160, -85) }, Get<PolygonCollider2D>(line).GetPath(0));
        Do("choose Dropdown 6");
        Do("click Toggle_IsCollider");
        Do("drag " + piece + "/Editor_Fixation/fix_size 50 -25");
        // A circle stays round: the larger side wins.
        Assert.Equal(new Vector2(400, 400), Get<RectTransform>(line).sizeDelta);
        Assert.Equal(200, Get<CircleCollider2D>(line).radius);
        Assert.All(Points(line), p => Assert.Equal(200, p.magnitude, 2));
        // Loaded back, the circle is drawn at its saved size.
        OpenLevel(Ed().GetJson());
        // Reopened from the saved json, the points still lie at radius 200.
        Assert.All(Points(P("Edit_Line") + "/Line"), p => Assert.Equal(200, p.magnitude, 2));
    }

    [Fact]
    public void LineCollidersAreCapsulesAlongEachSegment()
    {
        string line = Add("add_01", "Edit_Line") + "/Line";
        Do("drag " + line + "/EditorPoint/1 0 300");
        Do("click OpenEditorLis");
        Do("click Toggle_IsCollider");
        CapsuleCollider2D c = Obj(line).GetComponentInChildren<CapsuleCollider2D>();
        // (-200,0) to (200,300): 500 long, plus the stroke width at the joints.
        Assert.Equal(new Vector2(520, 20), c.size);
        Assert.Equal(new Vector3(0, 150, 0), c.transform.localPosition);
        // The capsule is centred at the segment's midpoint (0, 150) and turned by atan2(300, 400)
        // = 36.87°.
        Assert.Equal(36.87f, c.transform.localEulerAngles.z, 2);
        Do("click Toggle_IsLoop");
        CapsuleCollider2D back = Obj(line).GetComponentsInChildren<CapsuleCollider2D>()[1];
        // The loop's closing capsule runs from (200, 300) back to (-200, 0), the same segment
        // reversed, so it is turned 180° further, to 216.87°.
        Assert.Equal(216.87f, back.transform.localEulerAngles.z, 2);
    }

    [Fact]
    public void TrajectoryFollowsItsHandlesMovesAndTurns()
    {
        string piece = Add("add_02", "Edit_Trajectory"), line = piece + "/Line", h = line + "/EditorPoint/";
        Do("drag " + h + "Bezier_01 0 -100");
        Do("drag " + h + "Left 0 100");
        Do("drag " + h + "Right 100 0");
        // 100 points from t = 0.01 to 1: the curve through (-300,100) and (400,0) pulled by (0,200).
        Vector3[] pts = Points(line);
        // Point i lies at t = (i + 1) / 100, so point 49 is at t = 0.5 and point 99 is the end. At
        // t = 0.5 the cubic weights are 0.125, 0.375, 0.375 and 0.125, and because both inner
        // controls are (0, 200) their two weights add to 0.75.
        Near(new Vector2(400, 0), pts[99]);
        Near(new Vector2(-300 * 0.125f + 400 * 0.125f, 100 * 0.125f + 200 * 0.75f), pts[49]);
        // The start and end markers sit on the first and last curve points.
        Assert.Equal((Vector2)pts[0], Get<RectTransform>(line + "/start_pos").anchoredPosition);
        Assert.Equal((Vector2)pts[99], Get<RectTransform>(line + "/end_pos").anchoredPosition);
        // The Move handle drags the whole trajectory.
        Do("drag " + piece + "/Editor/Move 100 100");
        Assert.Equal(new Vector2(100, 100), Get<RectTransform>(line).anchoredPosition);
        // The rotate handle sits below the centre; dragged to the right of it, the line turns a quarter.
        Do("drag " + h + "Rotate 100 100");
        // The typed 30 then replaces the quarter turn.
        Assert.Equal(90, Get<RectTransform>(line).localEulerAngles.z, 2);
        Do("type Input_Angle_01 30");
        Assert.Equal(30, Get<RectTransform>(line).localEulerAngles.z, 3);
        Do("click Mirroring");
        // Mirroring negates the x of the move handle.
        Assert.Equal(new Vector2(-100, 100), Get<RectTransform>(piece + "/Editor/Move").anchoredPosition);
        Do("slide LineWidth 0.5");
        // Width 0.5 becomes 50 for the line end, for the end marker's size and for the saved
        // linewidth.
        Assert.Equal(new Vector2(50, 50), Get<RectTransform>(line + "/end_pos").sizeDelta);
        Assert.Equal(50, Get<LineRenderer>(line).endWidth);
        Assert.Equal(50, (int)Saved()[4]["linewidth"]);
        // Nothing reads the second curve handle: loaded, it takes the first one's place.
        OpenLevel(Ed().GetJson());
        CopyDeleteAndReload("Edit_Trajectory");
        // The mirrored position and the width survive both reloads.
        Assert.Equal(new Vector2(-100, 100), Get<RectTransform>(P("Edit_Trajectory") + "/Editor/Move").anchoredPosition);
        Assert.Equal(50, Get<LineRenderer>(P("Edit_Trajectory") + "/Line").startWidth);
    }

    [Fact]
    public void SolidShapesGetTheirFillAndColliderAndFollowTheFrame()
    {
        // The solids tab is already open, so Add presses add_03 without switching tabs.
        Add("add_03", "Edit_SolidObj");
        Do("click add_04");
        Do("click add_05");
        // Each of the three buttons makes a solid of its own shape: a circle, a box and a
        // triangle, each with a matching draw class and collider.
        Assert.IsType<CircleImageDraw>(Get<RawImage>(P("Edit_SolidObj", 0) + "/ObjIcon"));
        Assert.NotNull(Get<CircleCollider2D>(P("Edit_SolidObj", 0) + "/ObjIcon"));
        Assert.NotNull(Get<BoxCollider2D>(P("Edit_SolidObj", 1) + "/ObjIcon"));
        string icon = P("Edit_SolidObj", 2) + "/ObjIcon", frame = P("Edit_SolidObj", 2) + "/Editor/Editor_Fixation";
        Assert.IsType<TriangleImgaeDraw>(Get<RawImage>(icon));
        // The triangle collider is a unit triangle with its tip at the top, and the icon's scale
        // gives it its size.
        Assert.Equal(new[] { new Vector2(0, 0.5f), new Vector2(0.5f, -0.5f), new Vector2(-0.5f, -0.5f) }, Get<PolygonCollider2D>(icon).GetPath(0));
        Assert.Equal("muwen", Get<RawImage>(icon).texture.name);
        Do("drag " + frame + " 100 50");
        Do("drag " + frame + "/fix_size 50 0");
        Do("type Input_Angle_01 30");
        RectTransform rt = Get<RectTransform>(icon);
        Assert.Equal(new Vector2(100, 50), rt.anchoredPosition);
        // The frame sizes a solid through localScale rather than sizeDelta. A corner drag of (50,
        // 0) takes the width from 100 to 200 and keeps the height at 100, matching the frame's own
        // size.
        Assert.Equal(new Vector2(200, 100), (Vector2)rt.localScale);
        Assert.Equal(30, rt.localEulerAngles.z, 3);
        Assert.Equal(new Vector2(200, 100), Get<RectTransform>(frame).sizeDelta);
        // The texture repeats with the size instead of stretching.
        Assert.Equal(new Vector2(200, 100), Get<RawImage>(icon).material.mainTextureScale);
        Assert.Equal(50, Get<RawImage>(icon).uvRect.width, 3);
        Do("click Centered");
        Assert.Equal(new Vector2(0, 50), rt.anchoredPosition);
        Do("click " + P("Edit_SolidObj", 0) + "/ObjIcon/btn_select");
        // Selecting the circle shows its editor and hides the triangle's.
        Assert.True(Obj(P("Edit_SolidObj", 0) + "/Editor").activeSelf && !Obj(P("Edit_SolidObj", 2) + "/Editor").activeSelf);
        Do("drag " + P("Edit_SolidObj", 0) + "/Editor/Editor_Fixation/fix_size 50 0");
        // The circle's corner drag of (50, 0) grows both sides to 200, so it stays round.
        Assert.Equal(new Vector2(200, 200), (Vector2)Get<RectTransform>(P("Edit_SolidObj", 0) + "/ObjIcon").localScale);
        // Set again, the shape keeps one select button.
        Get<EditSolidObj>(P("Edit_SolidObj", 0)).SetTypeAndAttribute(EditSolidObj.ObjType.Circle, EditSolidObj.AttributeType.Component);
        // Setting the type and attribute again must leave exactly one Button on the select object.
        Assert.Single(Obj(P("Edit_SolidObj", 0) + "/ObjIcon/btn_select").GetComponents<Button>());
        CopyDeleteAndReload("Edit_SolidObj");
    }

    [Fact]
    public void LoadedTexturesAndFractionsAreSavedBackAsValidJsonInACommaCulture()
    {
        // Gives settings as both numbers and strings, some with fractions, to check that loading
        // and saving handle both.
        OpenLevel(("{'root':[{'name':'Edit_Rubber','texture':'black','rotate':'0','linepos':'0|0','start':'-100|0','end':'100|0'},"
            + "{'name':'Edit_Trajectory','linepos':'0|0','rotate':'0','start':'-100|0','beziera':'0|100','bezierb':'0|100','end':'100|0','linewidth':50.5,"
            + "'collider':1,'rigidbody':0,'move':0,'showline':1,'texture':'black'},"
            + "{'name':'Edit_SolidObj','texture':'rotate','functiontype':3,'type':0,'rot_time':1.5,'move_speed':2.5,'vec':'','size':'1|1','pos':'0|0','rotate':'0'},"
            + "{'name':'Edit_Line','texture':'black','type':'2','loop':'0','collider':'1','rigidbody':'1','move':'0','showline':'1','rotate':'10.5',"
            + "'linewidth':'20.5','lineradius':'0','linepos':'0|0','size':'200|20','vec':'-100|0|100|0|'}]}").Replace('\'', '"'));
        Assert.Equal("black", Get<LineRenderer>(P("Edit_Rubber") + "/Line").material.mainTexture.name);
        // The rubber band at entry 2 and the trajectory at entry 3 keep the loaded texture when
        // saved.
        Assert.Equal("black black", (string)Saved()[2]["texture"] + " " + (string)Saved()[3]["texture"]);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture writes decimals with a comma, yet the saved json must still use points.
        // The finally block restores the culture for later tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        string json;
        try { json = Ed().GetJson(); }
        finally { CultureInfo.CurrentCulture = culture; }
        JsonData saved = JsonMapper.ToObject(json)["root"];
        // Entries 3, 4 and 5 are the trajectory, the solid and the line.
        Assert.Equal("50.5 1.5 2.5 20.5 10.5", saved[3]["linewidth"] + " " + saved[4]["rot_time"] + " " + saved[4]["move_speed"] + " " + saved[5]["linewidth"] + " " + saved[5]["rotate"]);
    }

    [Fact]
    public void TrackPointFieldsChangeTheirOwnCoordinateAndIgnoreText()
    {
        // The row is built by hand with the child names the model looks up. One frame passes
        // before its fields are used.
        GameObject row = new GameObject("TrackModel");
        foreach (string name in new[] { "Input_X", "Input_Y" })
            new GameObject(name).AddComponent<InputField>().transform.SetParent(row.transform);
        new GameObject("Btn_Delete").AddComponent<Button>().transform.SetParent(row.transform);
        EditorTrackModel model = row.AddComponent<EditorTrackModel>();
        model.TrackPos = new Vector2(3, 4);
        Engine.Frame();
        InputField x = WJUtils.FindComponent<InputField>(row, "Input_X"), y = WJUtils.FindComponent<InputField>(row, "Input_Y");
        x.text = "";
        x.EndEdit();
        y.text = "a";
        y.EndEdit();
        // An empty x and a non-numeric y leave (3, 4) unchanged.
        Assert.Equal(new Vector2(3, 4), model.TrackPos);
        x.text = "7";
        x.EndEdit();
        Assert.Equal(new Vector2(7, 4), model.TrackPos);
        y.text = "-2";
        y.EndEdit();
        // Each field changes only its own coordinate.
        Assert.Equal(new Vector2(7, -2), model.TrackPos);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void SolidAttributesFromTheFileChooseTextureFieldsAndPath()
    {
        string level = "{\"root\":[";
        // Functiontype f runs from 0 to 7 with shape type f % 3. Only f = 4 carries a path, and
        // every texture is given as "x".
        for (int f = 0; f < 8; f++)
            level += (f > 0 ? "," : "") + "{\"name\":\"Edit_SolidObj\",\"texture\":\"x\",\"functiontype\":" + f + ",\"type\":" + f % 3
                + ",\"vec\":\"" + (f == 4 ? "-100|0|100|0|100|100|" : "") + "\",\"size\":\"2|1.5\",\"pos\":\"100|-200\",\"rotate\":\"30\"}";
        OpenLevel(level + "]}");
        string[] keys = { "muwen", "gravity", "seesaw", "rotate", "move", "pitfall", "spring", "component" };
        for (int f = 0; f < 8; f++)
        {
            string piece = P("Edit_SolidObj", f);
            // The texture comes from the functiontype through the keys table, not from the file's
            // "x".
            Assert.Equal(keys[f], Get<RawImage>(piece + "/ObjIcon").texture.name);
            // Of these eight, the gravity mark shows only for functiontype 2, the rotate settings
            // only for 3 and the move settings only for 4.
            Assert.Equal(f == 2, Obj(piece + "/ObjIcon/sp_gravity").activeSelf);
            Assert.Equal(f == 3, Obj(piece + "/EditorLis(Clone)/SetRotate").activeSelf);
            Assert.Equal(f == 4, Obj(piece + "/EditorLis(Clone)/SetMove").activeSelf);
        }
        // The vec string of the functiontype 4 solid gives three points, which a child guide path
        // draws.
        Assert.Equal(new Vector3[] { new Vector2(-100, 0), new Vector2(100, 0), new Vector2(100, 100) }, Points(P("Edit_SolidObj", 4) + "/Edit_Tips(Clone)/Line"));
        JsonData saved = Saved();
        // Missing settings take their defaults; the saved texture is the attribute's.
        Assert.Equal("1", saved[2]["rot_directio"].ToString());
        Assert.Equal("1", saved[2]["move_speed"].ToString());
        // Entry 6, the functiontype 4 solid, saves "move" in place of the loaded "x".
        Assert.Equal("move", (string)saved[6]["texture"]);
        string json = Ed().GetJson();
        OpenLevel(json);
        Assert.Equal(json, Ed().GetJson());
    }

    [Fact]
    public void GuidePathPointsAndDashesAreEdited()
    {
        string piece = Add("add_08", "Edit_Tips"), points = piece + "/EditorPoint/";
        // A new guide path has two points, both at y = -100.
        Assert.Equal(new Vector3[] { new Vector2(-100, -100), new Vector2(100, -100) }, Points(piece + "/Line"));
        Do("click " + points + "1");
        Do("click RightAdd");
        Do("drag " + points + "2 0 200");
        Do("type Input_x 200");
        // RightAdd puts point 2 60 to the right of point 1, at (160, -100). The drag lifts it to
        // (160, 100), and the typed x moves it to (200, 100).
        Assert.Equal(new Vector3[] { new Vector2(-100, -100), new Vector2(100, -100), new Vector2(200, 100) }, Points(piece + "/Line"));
        // One dash per segment, as long as the segment and turned along it.
        RectTransform dash = Get<RectTransform>(piece + "/dotline(Clone)[1]");
        Assert.Equal(new Vector2(150, 0), dash.anchoredPosition);
        Near(new Vector2(System.MathF.Sqrt(50000), 16), dash.sizeDelta);
        // Dash 1 runs from (100, -100) to (200, 100). Its midpoint is (150, 0), its length is
        // √(100² + 200²) = √50000 ≈ 223.6, its height is 16 and its angle is atan2(200, 100) =
        // 63.43°.
        Assert.Equal(63.43f, dash.localEulerAngles.z, 2);
        Do("click BackGround");
        Do("click " + piece + "/dotline(Clone)[0]/select");
        // Clicking a dash selects the path and shows its point handles.
        Assert.True(Obj(points + "0").activeInHierarchy);
        CopyDeleteAndReload("Edit_Tips");
        // A path loaded without "loop" is closed: a third dash joins the ends.
        OpenLevel("{\"root\":[{\"name\":\"Edit_Tips\",\"vec\":\"0|0|100|0|100|100|\"}]}");
        Assert.True(Get<LineRenderer>(P("Edit_Tips") + "/Line").loop);
        // Three points on a closed path give three dashes.
        Assert.Equal(3, Obj(P("Edit_Tips")).GetComponentsInChildren<Transform>(true).Count(t => t.name == "dotline(Clone)"));
    }

    [Fact]
    public void ArcHintIsFramedAndKeepsItsSizeWhenLoaded()
    {
        string piece = Add("add_09", "Edit_TipsArc");
        RectTransform icon = Get<RectTransform>(piece + "/ObjIcon");
        Do("drag " + piece + "/Editor_Fixation 50 25");
        Do("drag " + piece + "/Editor_Fixation/fix_size 50 25");
        Do("type Input_Angle_01 20");
        Do("click Mirroring");
        Assert.Equal(new Vector2(-50, 25), icon.anchoredPosition);
        // The corner drag of (50, 25) adds (100, 50), so the arc started at 300 by 150.
        Assert.Equal(new Vector2(400, 200), icon.sizeDelta);
        Assert.Equal(20, icon.localEulerAngles.z, 3);
        Assert.Equal("curvebig", (string)Saved()[4]["texture"]);
        CopyDeleteAndReload("Edit_TipsArc");
        // The size survives the reload rather than going back to that default.
        Assert.Equal(new Vector2(400, 200), Get<RectTransform>(P("Edit_TipsArc") + "/ObjIcon").sizeDelta);
    }

    [Fact]
    public void RubberBandEndsBodyAndRotateHandleAreDragged()
    {
        string piece = Add("add_19", "Edit_Rubber"), line = piece + "/Line";
        Do("drag " + line + "/EditorPoint/Left -50 80");
        Do("drag " + line + "/EditorPoint/Right 50 0");
        // The ends stay on the band's own axis; the select strip covers the band.
        Assert.Equal(new Vector3[] { new Vector2(-350, 0), new Vector2(350, 0) }, Points(line));
        // The left end moved -50 and the right end +50 from ±300, while the 80 upward was dropped.
        // The select strip spans the band's length of 700 and is 40 high.
        Assert.Equal(new Vector2(700, 40), Get<RectTransform>(line + "/select").sizeDelta);
        // The texture repeats once per 20 units of length, so 700 / 20 = 35 times.
        Assert.Equal(700f / 20, Get<LineRenderer>(line).material.mainTextureScale.x, 3);
        Do("drag " + piece + "/Editor/Move 100 -100");
        Assert.Equal(new Vector2(100, -100), Get<RectTransform>(line).anchoredPosition);
        Do("drag " + line + "/EditorPoint/Rotate 100 100");
        // Dragged to the side of the centre, the rotate handle turns the band a quarter.
        Assert.Equal(90, Get<RectTransform>(line).localEulerAngles.z, 2);
        Do("click BackGround");
        // Deselected, the strip is nearly transparent at alpha 0.01, and the next click on it
        // still selects the band.
        Assert.Equal(0.01f, Get<Image>(line + "/select").color.a, 3);
        Do("click " + line + "/select");
        Do("click Centered");
        // Centered zeroes the move handle's x and keeps its y.
        Assert.Equal(new Vector2(0, -100), Get<RectTransform>(piece + "/Editor/Move").anchoredPosition);
        CopyDeleteAndReload("Edit_Rubber");
        Do("drag " + P("Edit_Rubber") + "/Editor/Move 10 0");
        // After the reload the move handle still moves the line.
        Assert.Equal(new Vector2(10, -100), Get<RectTransform>(P("Edit_Rubber") + "/Line").anchoredPosition);
    }

    [Fact]
    public void ImageTakesANameFromTheSceneFolderAndIsDragged()
    {
        OpenLevel();
        string folder = Path.Combine(Dir, "Assets", "[UnpackedResources]", "Scattered UI", "Game", "Scene");
        Directory.CreateDirectory(folder);
        // The meta file sits next to the images, and the list must not show it.
        foreach (string file in new[] { "bush.png", "bush.png.meta", "rock.png" }) File.WriteAllBytes(Path.Combine(folder, file), new byte[0]);
        string cwd = Directory.GetCurrentDirectory();
        // The folder is made under Dir, so the working directory is set there for the palette
        // clicks and put back in the finally block.
        Directory.SetCurrentDirectory(Dir);
        try { Do("click btn_other"); Do("click add_06"); }
        finally { Directory.SetCurrentDirectory(cwd); }
        string piece = P("Edit_Image"), rows = piece + "/EditorLis/TrackContent/TrackModel(Clone)";
        Do("click btn_setting");
        // Only bush and rock are listed. Their order is not fixed, so the names are sorted before
        // comparing.
        Assert.Equal(new[] { "bush", "rock" }, Obj(piece + "/EditorLis/TrackContent").GetComponentsInChildren<Text>().Select(t => t.text).OrderBy(t => t));
        // The rock row is found by its name label, since either row may hold it.
        string rock = Get<Text>(rows + "[0]/name").text == "rock" ? rows + "[0]" : rows + "[1]";
        Do("click " + rock + "/btn_select");
        // Choosing a name closes the list and sets the sprite.
        Assert.False(Obj(piece + "/EditorLis").activeSelf);
        Assert.Equal("rock", Get<Image>(piece + "/Icon_image").sprite.name);
        Do("drag " + piece + "/Icon_image 100 -100");
        Assert.Equal(new Vector2(100, -100), Get<RectTransform>(piece + "/Icon_image").anchoredPosition);
        Assert.Equal("rock", (string)Saved()[4]["texture"]);
        // Not selected, a click on the image selects it instead of dragging.
        Do("click BackGround");
        // The drag component is off while the image is not selected.
        Assert.False(Get<UGUIDrag>(piece + "/Icon_image").enabled);
        Do("click " + piece + "/Icon_image");
        Assert.True(Obj(piece + "/Icon_image/btn_setting").activeSelf);
        CopyDeleteAndReload("Edit_Image", "btn_setting");
        Vector2 size = Get<RectTransform>(P("Edit_Image") + "/Icon_image").sizeDelta;
        Do("click Btn_Preview");
        Image shown = Get<Image>("Canvas/Edit_Preview(Clone)/EditParent/Object_Image(Clone)/Icon_image");
        Assert.Equal("rock", shown.sprite.name);
        Assert.Equal(new Vector2(100, -100), shown.rectTransform.anchoredPosition);
        // The preview shows the same sprite at the saved position and size.
        Assert.Equal(size, shown.rectTransform.sizeDelta);
    }

    [Fact]
    public void NoDrawAreaIsMovedResizedTurnedCentredAndMirrored()
    {
        string piece = Add("add_07", "Edit_NoDraw");
        RectTransform icon = Get<RectTransform>(piece + "/ObjIcon");
        Do("drag " + piece + "/Editor_Fixation 200 100");
        Do("drag " + piece + "/Editor_Fixation/fix_size 50 25");
        Assert.Equal(new Vector2(200, 100), icon.anchoredPosition);
        // The corner drag of (50, 25) adds (100, 50), so the area started at 300 by 200.
        Assert.Equal(new Vector2(400, 250), icon.sizeDelta);
        Do("drag " + piece + "/Editor_Fixation/fix_rotate -200 -100");
        Assert.Equal(icon.localEulerAngles.z, Get<RectTransform>(piece + "/Editor_Fixation").localEulerAngles.z);
        // The turn is only bounded to a range, but the frame and icon angles must agree.
        Assert.InRange(icon.localEulerAngles.z, 10, 170);
        Do("click Mirroring");
        Assert.Equal(new Vector2(-200, 100), icon.anchoredPosition);
        Do("click Centered");
        Do("type Input_Angle_01 15");
        // Mirroring turned 200 into -200, Centered zeroes x, and the typed 15 sets the angle.
        Assert.Equal(new Vector2(0, 100), icon.anchoredPosition);
        Assert.Equal(15, icon.localEulerAngles.z, 3);
        Assert.Equal(new Vector2(0, 100), Get<RectTransform>(piece + "/Editor_Fixation").anchoredPosition);
        Do("click BackGround");
        Do("click " + piece + "/ObjIcon/btn_select");
        // After the background click, the icon's select button selects the area again.
        Assert.True(Obj(piece + "/Editor_Fixation").activeSelf);
        CopyDeleteAndReload("Edit_NoDraw");
    }
}
