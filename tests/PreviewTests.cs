/*
 * Each test runs the editor's test play or its save as a person would, by clicks, strokes, waits
 * and "contact" commands that set off collisions, with enter, stay or exit where given, between
 * two scene paths. Preview turns node snippets written with single quotes into a level, opens it,
 * clears the log and presses Btn_Preview. The preview is built as a clone under Canvas: level
 * pieces become Object_ clones in EditParent, hints go to EditTips, and strokes on Panel create
 * LineModel clones. Helpers build node snippets (Fix, Area) and read the built scene (Children,
 * Count, Body, Length), and NoErrors fails on any logged exception or error.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The test play (Btn_Preview) and the save (Btn_Save) of the editor, as a person drives them.</summary>
public class PreviewTests : EditorTest
{
    const string Pv = "Canvas/Edit_Preview(Clone)";
    const string Ep = Pv + "/EditParent/";
    const string Panel = Pv + "/P_DrawLine/DrawLinePanel(Clone)";
    const string Line = Panel + "/LineModel(Clone)";
    /// <summary>
    /// The pig and a pile of three falling coins appear in most test levels.
    /// </summary>
    const string Pig = "{'name':'Edit_Pig','pos':'0|-600','rotate':'0'}";
    const string Coins3 = "{'name':'Edit_FallCoin','pos':'0|600','rotate':'0','CoinCount':'3'}";
    const string Gravity = "{'name':'Edit_SolidObj','texture':'gravity','functiontype':'1','type':'1','size':'1|1','pos':'-400|0','rotate':'0'}";
    /// <summary>
    /// The pig's coin slot; a coin touching it is counted on the pig's label.
    /// </summary>
    const string Slot = Ep + "Object_Pig(Clone)/ObjIcon/coins/destroy";
    /// <summary>
    /// The first coin the pile releases into EditParent.
    /// </summary>
    const string Coin = Ep + "Object_Coin(Clone)/icon";

    /// <summary>Opens a level of these pieces (a new level when none) and starts its test play.</summary>
    EditMapEditor Preview(params string[] nodes)
    {
        // No nodes opens a new level; otherwise the nodes are wrapped in a root array, and each
        // single quote becomes a double quote, so snippet values must not contain an apostrophe.
        EditMapEditor editor = OpenLevel(nodes.Length == 0 ? null : ("{'root':[" + string.Join(",", nodes) + "]}").Replace('\'', '"'));
        // Clearing the log here means NoErrors sees only what the preview and the test's own steps
        // log.
        Logs.Clear();
        Do("click Btn_Preview");
        // The built scene is inspected only after this short wait.
        Do("wait 0.02");
        return editor;
    }
    /// <summary>
    /// Builds an Edit_Fix node from its two-digit suffix, for example Fix("21", "500|300") gives
    /// Edit_Fix21 at 500|300.
    /// </summary>
    static string Fix(string n, string pos) { return "{'name':'Edit_Fix" + n + "','pos':'" + pos + "','rotate':'0'}"; }
    static string Area(string kind, string size, string pos) { return "{'name':'Edit_" + kind + "','size':'" + size + "','pos':'" + pos + "','rotate':'0'}"; }
    /// <summary>
    /// Child names in sibling order, with duplicates kept, so tests can check both order and
    /// counts.
    /// </summary>
    static string[] Children(string parent)
    {
        Transform t = Obj(parent).transform;
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name).ToArray();
    }
    static int Count(string parent, string name) { return Children(parent).Count(n => n == name); }
    static Rigidbody2D Body(string path) { return Get<Rigidbody2D>(path); }
    /// <summary>
    /// The drawn-length label, whose text is empty while no line exists.
    /// </summary>
    static string Length() { return Get<Text>(Pv + "/Tx_Length").text; }
    /// <summary>
    /// Fails on any log line that starts with Exception or Error, from the cleared point on.
    /// </summary>
    void NoErrors() { Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error")); }

    [Fact]
    public void PreviewBuildsEveryPieceOfTheLevel()
    {
        // One solid for each functiontype from 0 to 7, placed along y = -900 at x = type × 150 -
        // 600, from -600 for type 0 to 450 for type 7.
        string S(int type) => "{'name':'Edit_SolidObj','texture':'muwen','functiontype':'" + type + "','type':'1','rigidbody':'0','loop':'0','rot_directio':'1',"
            + "'rot_time':'1','move_speed':'2','vec':'','size':'1|1','pos':'" + (type * 150 - 600) + "|-900','rotate':'0'}";
        Preview(new[] { Pig, Coins3, Fix("01", "-500|300"), Fix("21", "500|300"),
            "{'name':'Edit_Rubber','texture':'Rubber_mid','rotate':'0','linepos':'-400|-300','start':'-100|0','end':'100|0'}",
            Area("Antigravity", "200|200", "500|-300"), Area("NoDraw", "100|100", "600|-600"),
            "{'name':'Edit_MountPoint','pos':'-600|0'}", "{'name':'Edit_Rocket','pos':'600|0','rotate':'0'}",
            "{'name':'Edit_Conveyor','size':'300|40','pos':'-400|-800','rotate':'0','friction':'1'}",
            "{'name':'Edit_AirFan','area':'300|120','pos':'-600|-300','rotate':'0'}",
            "{'name':'Edit_Portal','texture':'Editor_Portal2','linepos01':'-600|800','linepos02':'600|800','rotate01':'0','rotate02':'90'}",
            "{'name':'Edit_Prefab','prefab_name':'bush','pos':'0|0','rot':'0'}", "{'name':'Edit_TipsPen','prefab_name':'pen_line'}",
            "{'name':'Edit_TipsText','prefab_name':'text_level_1001','pos':'0|400'}",
            "{'name':'Edit_TipsArc','texture':'curvebig','linepos':'0|-300','size':'200|100','rotate':'0'}",
            "{'name':'Edit_Tips','linepos':'0|0','loop':'0','vec':'-300|-200|-100|-200|'}",
            "{'name':'Edit_Image','texture':'bg','linepos':'-600|-600','size':'100|100'}",
            "{'name':'Edit_Spine','path':'1001','linepos':'0|200','target_pos':'100|200','target_rot':'0'}",
            "{'name':'Edit_Line','texture':'black','type':'2','loop':'0','collider':'1','rigidbody':'1','move':'0','showline':'1','rotate':'0',"
                + "'linewidth':'20','lineradius':'0','linepos':'-300|-500','size':'200|20','vec':'-100|0|100|0|'}",
            "{'name':'Edit_Trajectory','texture':'component','collider':'1','rigidbody':'0','move':'0','showline':'1','rotate':'0','linewidth':'20',"
                + "'linepos':'300|-500','start':'-100|0','beziera':'0|100','bezierb':'0|100','end':'100|0'}",
        }.Concat(Enumerable.Range(0, 8).Select(S)).ToArray());
        // The editor is hidden while the preview runs.
        Assert.False(Obj(Editor).activeSelf);
        string[] built = Children(Pv + "/EditParent");
        // EditParent keeps the level's order, except that the antigravity area is expected first;
        // the eight solids map to eight object kinds in functiontype order, while hints and the
        // spine are built elsewhere.
        Assert.Equal(new[] { "Object_Antigravity(Clone)", "Object_Pig(Clone)", "Object_FallCoin(Clone)", "Object_Fix01(Clone)", "Object_Fix21(Clone)",
            "Object_Rubber(Clone)", "Object_NoDraw(Clone)", "Object_MountPoint(Clone)", "Object_Rocket(Clone)", "Object_Conveyor(Clone)",
            "Object_AirFan(Clone)", "Object_Portal(Clone)", "Object_Prefab(Clone)", "Object_Image(Clone)", "Object_Line(Clone)",
            "Object_Trajectory(Clone)", "Object_Solid(Clone)", "Object_Solid_Gravity(Clone)", "Object_Solid_Seesaw(Clone)",
            "Object_Solid_FixedRotation(Clone)", "Object_Solid_Move(Clone)", "Object_Solid_Pitfall(Clone)", "Object_Solid_Spring(Clone)",
            "Object_Solid_UnableDraw(Clone)" }, built);
        Assert.Equal(new[] { "Object_TipsPen(Clone)", "Object_TipsText(Clone)", "Object_TipsArc(Clone)", "Object_Tips(Clone)" },
            Children(Pv + "/EditTips"));
        Assert.NotNull(Scene.Find(Pv + "/An_Spine/Object_Spine(Clone)/level_1001(Clone)"));
        Assert.NotNull(Scene.Find(Ep + "Object_Prefab(Clone)/P_bush(Clone)"));
        Assert.Equal(new Vector2(500, 300), Get<RectTransform>(Ep + "Object_Fix21(Clone)/ObjIcon").anchoredPosition);
        // The Editor_Portal2 texture is expected to give the second portal the Green skin.
        Assert.Equal("Green", Get<Spine.Unity.SkeletonGraphic>(Ep + "Object_Portal(Clone)/Portal_02").initialSkinName);
        // The line's two vec points become two LineRenderer positions, and linewidth 20 becomes
        // the end width.
        Assert.Equal(2, Get<LineRenderer>(Ep + "Object_Line(Clone)/Line").positionCount);
        Assert.Equal(20, Get<LineRenderer>(Ep + "Object_Line(Clone)/Line").endWidth);
        Assert.Equal(20, Get<LineRenderer>(Ep + "Object_Trajectory(Clone)/Line").endWidth);
        // The guide path's two vec points are expected to make one line segment.
        Assert.Equal(1, Count(Pv + "/EditTips/Object_Tips(Clone)", "line(Clone)"));
        NoErrors();
    }

    [Fact]
    public void DrawingMakesALineWithItsColliderAndBody()
    {
        Preview();
        Do("drag " + Panel + " 300 0");
        LineRenderer line = Get<LineRenderer>(Line);
        // A stroke of 300 gives 11 points ending at 300, 0, which fits one point every 30 units;
        // the collider gets two outline points for each line point, 22 in all.
        Assert.Equal(11, line.positionCount);
        Assert.Equal(new Vector3(300, 0, 0), line.GetPosition(10));
        Assert.True(Get<PolygonCollider2D>(Line).enabled);
        Assert.Equal(22, Get<PolygonCollider2D>(Line).points.Length);
        Assert.True(Body(Line).simulated);
        Assert.Equal(ColliderMessage.ColliderType.Line, Get<ColliderMessage>(Line).mColliderType);
        Assert.Equal("320", Length());
        // The line now blocks a stroke started on it.
        Do("drag " + Panel + " 300 0");
        Assert.Equal(1, Count(Panel, "LineModel(Clone)"));
        Assert.Equal("320", Length());
        // A second press while drawing goes on with the line.
        UGUIEvent pad = Get<UGUIEvent>(Panel);
        Vector2 at = UnityEngine.EventSystems.Pointer.ScreenPosition(Obj(Panel));
        // Two presses come in before any drag; the second goes on with the stroke in progress, so
        // drag and release finish one three-point line.
        foreach (float y in new[] { -100f, -200f })
            pad.OnPointerDown(new UnityEngine.EventSystems.PointerEventData { position = at + new Vector2(0, y) });
        pad.OnDrag(new UnityEngine.EventSystems.PointerEventData { position = at + new Vector2(0, -300) });
        pad.OnPointerUp(new UnityEngine.EventSystems.PointerEventData { position = at + new Vector2(0, -300) });
        LineRenderer second = Get<LineRenderer>(Line + "[1]");
        Assert.Equal(3, second.positionCount);
        // A tap's line has no collider; grown later, it gets it back.
        second.positionCount = 1;
        LineTool.TrajectoryCreatePolygonCollider(second, 15);
        second.positionCount = 2;
        LineTool.TrajectoryCreatePolygonCollider(second, 15);
        Assert.True(Get<PolygonCollider2D>(Line + "[1]").enabled);
    }

    [Fact]
    public void NoDrawAreasRefuseTheStrokeAndItsSegments()
    {
        // A 100 by 100 area at the centre and a 40 by 400 area at 250, 0.
        Preview(Pig, Coins3, Area("NoDraw", "100|100", "0|0"), Area("NoDraw", "40|400", "250|0"));
        // A stroke that stays inside the first area makes no line and leaves the length label
        // empty.
        Do("drag " + Panel + " 40 0");
        Assert.Null(Scene.Find(Line));
        Assert.Equal("", Length());
        // Leaving the area starts the line there; the segments that cross the second area are left out.
        Do("drag " + Panel + " 400 0");
        LineRenderer line = Get<LineRenderer>(Line);
        // With points every 40 units, the line starts at 80, the first point past the area, and
        // ends at 200, before the second area.
        Assert.Equal(new[] { 80f, 120f, 160f, 200f }, Enumerable.Range(0, line.positionCount).Select(i => line.GetPosition(i).x));
        Assert.False(Obj(Panel + "/NoLine").activeSelf);
        Assert.Equal("140", Length());
    }

    [Fact]
    public void FirstLineStartsTheBodiesAndTheCoinPile()
    {
        // Two fixes, a gravity solid and a level line with rigidbody 1, to see what the first
        // stroke starts.
        Preview(Pig, Coins3, Fix("01", "-500|300"), Fix("10", "500|300"), Gravity,
            "{'name':'Edit_Line','texture':'black','type':'2','loop':'0','collider':'1','rigidbody':'1','move':'0','showline':'1','rotate':'0',"
                + "'linewidth':'20','lineradius':'0','linepos':'-300|-500','size':'200|20','vec':'-100|0|100|0|'}");
        string fix10 = Ep + "Object_Fix10(Clone)/ObjIcon", pile = Ep + "Object_FallCoin(Clone)/ObjIcon/";
        // Before any stroke, Fix10 is kinematic, the level line's body is not simulated, the
        // gravity solid has no body yet and the pile shows 3.
        Assert.Equal(RigidbodyType2D.Kinematic, Body(fix10).bodyType);
        Assert.False(Body(Ep + "Object_Line(Clone)/Line").simulated);
        Assert.Null(Body(Ep + "Object_Solid_Gravity(Clone)/ObjIcon"));
        Assert.Equal("3", Get<Text>(pile + "number3").text);
        Do("drag " + Panel + " 300 0");
        // The first stroke makes Fix10 and the pig dynamic, starts the line and gives the gravity
        // solid a simulated body; Fix01 still has no body, and no coin has fallen yet.
        Assert.Equal(RigidbodyType2D.Dynamic, Body(fix10).bodyType);
        Assert.Equal(RigidbodyType2D.Dynamic, Body(Ep + "Object_Pig(Clone)/ObjIcon").bodyType);
        Assert.Null(Get<Rigidbody2D>(Ep + "Object_Fix01(Clone)/ObjIcon"));
        Assert.True(Body(Ep + "Object_Line(Clone)/Line").simulated);
        Assert.True(Body(Ep + "Object_Solid_Gravity(Clone)/ObjIcon").simulated);
        Assert.Equal(0, Count(Pv + "/EditParent", "Object_Coin(Clone)"));
        // After 1 s the rocker has turned to 270 and collider2 is off; coins then leave one at a
        // time, reaching three after another 0.4 s, with each one falling at a y velocity of -10.
        Do("wait 1");
        Assert.Equal(270, Obj(pile + "rocker").transform.localEulerAngles.z, 1);
        Assert.False(Obj(pile + "bottom/collider2").activeSelf);
        Assert.Equal(1, Count(Pv + "/EditParent", "Object_Coin(Clone)"));
        Do("wait 0.1");
        Assert.Equal(2, Count(Pv + "/EditParent", "Object_Coin(Clone)"));
        Assert.Equal("2", Get<Text>(pile + "number3").text);
        Do("wait 0.3");
        Assert.Equal(3, Count(Pv + "/EditParent", "Object_Coin(Clone)"));
        Assert.Equal("0", Get<Text>(pile + "number3").text);
        Assert.Equal(-10, Body(Coin).velocity.y);
        // A second line does not start the pile again.
        Do("drag " + Panel + " -300 0");
        Do("wait 1.5");
        // The count stays at three after a second stroke and a longer wait, so the pile is
        // released only once.
        Assert.Equal(3, Count(Pv + "/EditParent", "Object_Coin(Clone)"));
        NoErrors();
    }

    [Fact]
    public void CoinInThePigsSlotCountsOnItsLabel()
    {
        Preview();
        Text label = Get<Text>(Ep + "Object_Pig(Clone)/ObjIcon/coinNum");
        // The label reads coins collected over the level's target, starting at 0.
        Assert.Equal("0/18", label.text);
        Do("drag " + Panel + " 300 0");
        Do("wait 1.15");
        int coins = Count(Pv + "/EditParent", "Object_Coin(Clone)");
        // A coin touching the slot raises the label, plays the pig's incoins animation and removes
        // that coin.
        Do("contact " + Coin + " " + Slot);
        Assert.Equal("1/18", label.text);
        Assert.Contains("incoins", Engine.Describe(Get<Spine.Unity.SkeletonAnimation>(Ep + "Object_Pig(Clone)/ObjIcon/piggy")));
        Assert.Equal(coins - 1, Count(Pv + "/EditParent", "Object_Coin(Clone)"));
        // Only coins count.
        Do("contact " + Line + "/DrawStart " + Slot);
        Assert.Equal("1/18", label.text);
    }

    [Fact]
    public void PortalFanConveyorAndAntigravityActOnAContact()
    {
        // Only one coin, so Coin names the single coin the test acts on.
        Preview(Pig, Coins3.Replace("'3'", "'1'"), Area("Antigravity", "200|200", "500|-300"),
            "{'name':'Edit_AirFan','area':'300|120','pos':'-600|-300','rotate':'0'}",
            "{'name':'Edit_Conveyor','size':'300|40','pos':'-400|-800','rotate':'0','friction':'2'}",
            "{'name':'Edit_Portal','texture':'Editor_Portal','linepos01':'-600|800','linepos02':'600|800','rotate01':'0','rotate02':'90'}");
        Do("drag " + Panel + " 300 0");
        Do("wait 1.05");
        Rigidbody2D coin = Body(Coin), line = Body(Line);
        string anti = Ep + "Object_Antigravity(Clone)/ObjIcon";
        Do("contact " + anti + " " + Coin + " enter");
        Do("contact " + anti + " " + Line + "/DrawStart enter");
        // Entering the antigravity area sets gravityScale to -1, and leaving sets it back to 1.
        Assert.Equal(-1, coin.gravityScale);
        Assert.Equal(-1, line.gravityScale);
        Do("contact " + anti + " " + Line + "/DrawStart exit");
        Assert.Equal(1, line.gravityScale);
        Vector2 v = coin.velocity;
        Do("contact " + Ep + "Object_AirFan(Clone)/ObjIcon/area " + Coin + " stay");
        // One stay in the fan's area adds 1/60 to the x velocity.
        Assert.Equal(v.x + 1 / 60f, coin.velocity.x, 4);
        Do("contact " + Ep + "Object_AirFan(Clone)/ObjIcon/area " + Line + "/DrawStart stay");
        Do("contact " + Ep + "Object_Conveyor(Clone)/ObjIcon/collider_top " + Line + "/DrawStart stay");
        // The line starts at x velocity 0 and gets 1/60 from the fan plus 0.01 × friction 2 from
        // the conveyor: (1 + 0.02) / 60, about 0.017.
        Assert.Equal((1 + 0.01f * 2) / 60f, line.velocity.x, 5);
        Do("contact " + Ep + "Object_Conveyor(Clone)/ObjIcon/collider_top " + Coin + " stay");
        // The coin's conveyor share is 0.05 per unit of friction, so its velocity grows by 1/60
        // from the fan and by (1 + 0.1) / 60 from the belt, over the v saved before both.
        Assert.Equal(v.x + (1 + 0.05f * 2) / 60f, coin.velocity.x, 4);
        // Speed is taken before the portal, because the first portal puts the coin on the second
        // portal's point and sets its velocity to zero.
        float speed = coin.velocity.magnitude;
        Do("contact " + Ep + "Object_Portal(Clone)/Portal_01/transfer " + Coin);
        Assert.Equal(Obj(Ep + "Object_Portal(Clone)/Portal_02/transfer").transform.position, coin.transform.position);
        Assert.Equal(Vector2.zero, coin.velocity);
        // Leaving through the second portal, turned 90 in the level, gives back the saved speed
        // along y with no x part.
        Do("contact " + Ep + "Object_Portal(Clone)/Portal_02/transfer " + Coin);
        Assert.Equal(0, coin.velocity.x, 4);
        Assert.Equal(speed, coin.velocity.y, 4);
        NoErrors();
    }

    [Fact]
    public void PortalRemovesGravitySolidsAndLevelLinePieces()
    {
        Preview(Pig, Coins3, "{'name':'Edit_Portal','texture':'Editor_Portal3','linepos01':'-600|800','linepos02':'600|800','rotate01':'0','rotate02':'0'}",
            Gravity,
            "{'name':'Edit_Line','texture':'black','type':'2','loop':'0','collider':'1','rigidbody':'0','move':'0','showline':'1','rotate':'0',"
                + "'linewidth':'20','lineradius':'0','linepos':'-300|-500','size':'200|20','vec':'-100|0|100|0|'}");
        // A gravity solid at the first portal and a level line's cc2d at the second portal are
        // both removed from the scene.
        Do("contact " + Ep + "Object_Portal(Clone)/Portal_01/transfer " + Ep + "Object_Solid_Gravity(Clone)/ObjIcon");
        Do("contact " + Ep + "Object_Portal(Clone)/Portal_02/transfer " + Ep + "Object_Line(Clone)/Line/cc2d");
        Assert.Null(Scene.Find(Ep + "Object_Solid_Gravity(Clone)"));
        Assert.Null(Scene.Find(Ep + "Object_Line(Clone)/Line"));
        NoErrors();
    }

    [Fact]
    public void StrokeOverAGuidePathTakesThePath()
    {
        // The rocket on the stroke carries the path's line, the one that stays.
        Preview(Pig, Coins3, "{'name':'Edit_Tips','linepos':'0|0','loop':'0','vec':'-100|-200|100|-200|'}", "{'name':'Edit_Rocket','pos':'0|-100','rotate':'0'}");
        // The stroke crosses the guide path and the rocket below it; the line takes the path's two
        // points, and the guide's own collider is disabled.
        Do("drag " + Panel + " 0 -300");
        LineRenderer line = Get<LineRenderer>(Line);
        Assert.Equal(new[] { new Vector3(-100, -200, 0), new Vector3(100, -200, 0) }, Enumerable.Range(0, line.positionCount).Select(line.GetPosition));
        Assert.Equal(1, Count(Panel, "LineModel(Clone)"));
        Assert.False(Get<BoxCollider2D>(Pv + "/EditTips/Object_Tips(Clone)/line(Clone)").enabled);
        Assert.Equal("200", Length());
        Vector3 start = Obj(Line).transform.position;
        // After 0.4 s the guide is gone and the line has risen, carried by the rocket.
        Do("wait 0.4");
        Assert.Null(Scene.Find(Pv + "/EditTips/Object_Tips(Clone)"));
        Assert.True(Obj(Line).transform.position.y > start.y);
    }

    [Fact]
    public void StrokeThroughARocketAndAMountPointHandsThemTheLine()
    {
        Preview(Pig, Coins3, "{'name':'Edit_MountPoint','pos':'100|0'}", "{'name':'Edit_Rocket','pos':'250|0','rotate':'0'}",
            "{'name':'Edit_MountPoint','pos':'-600|0'}", "{'name':'Edit_Conveyor','size':'300|40','pos':'-600|0','rotate':'0','friction':'1'}");
        Do("drag " + Panel + " 300 0");
        // Crossing the mount point hangs the line on it through the hinge, and the rocket is
        // expected to hold two ObjRocket clones.
        Assert.Same(Body(Line), Get<HingeJoint2D>(Ep + "Object_MountPoint(Clone)/ObjIcon").connectedBody);
        Assert.Equal(2, Count(Ep + "Object_Rocket(Clone)", "ObjRocket(Clone)"));
        Vector3 start = Obj(Line).transform.position;
        Do("wait 0.5");
        RectTransform fired = Get<RectTransform>(Ep + "Object_Rocket(Clone)/ObjRocket(Clone)");
        // The first rocket clone has risen past 250 and the line has moved up with it.
        Assert.True(fired.anchoredPosition.y > 250);
        Assert.True(Obj(Line).transform.position.y > start.y);
        // A press on a mount point under a conveyor starts no line, and the next line, drawn away from it, is not hung on it.
        Do("drag " + Panel + " 0 0 -600 0");
        // The press on the mount point under the conveyor leaves one line; the next stroke makes
        // the second, and the second mount point gets no connected body.
        Assert.Equal(1, Count(Panel, "LineModel(Clone)"));
        Do("drag " + Panel + " 300 0 -300 -300");
        Assert.Equal(2, Count(Panel, "LineModel(Clone)"));
        Assert.Null(Get<HingeJoint2D>(Ep + "Object_MountPoint(Clone)[1]/ObjIcon").connectedBody);
    }

    [Fact]
    public void EndPreviewReturnsToTheEditorAsItWas()
    {
        OpenLevel();
        // The editor's rows are kept from before the preview, to compare after returning to the
        // editor.
        string[] rows = Rows();
        // Adaptive is turned on before the preview so the test can check that the preview hides it
        // and the return shows it again.
        Do("click Btn_Adaptive");
        Do("click Btn_Preview");
        Assert.False(Obj(Editor).activeSelf);
        Assert.False(Obj("Canvas/Adaptive").activeSelf);
        Do("drag " + Panel + " 300 0");
        Do("click Btn_EndPreview");
        // Ending the preview destroys the preview clone and shows the editor and Adaptive again
        // with the same rows, even after a line was drawn.
        Assert.Null(Scene.Find(Pv));
        Assert.True(Obj(Editor).activeSelf);
        Assert.True(Obj("Canvas/Adaptive").activeSelf);
        Assert.Equal(rows, Rows());
    }

    [Fact]
    public void SaveWritesTheLevelAndItsThumbnailThatTheListShows()
    {
        EditMapEditor editor = OpenLevel("{'root':[{'name':'Edit_Pig','pos':'10|-500','rotate':'0'},{'name':'Edit_FallCoin','pos':'0|600','rotate':'0','CoinCount':'12'},{'name':'Edit_Fix07','pos':'100|200','rotate':'45'}]}".Replace('\'', '"'));
        Do("click Btn_Save");
        Do("wait 0.02");
        // A save builds the preview without the end button, the length label or the hints, but
        // with the level's pieces.
        Assert.False(Obj(Pv + "/Btn_EndPreview").activeSelf || Obj(Pv + "/Tx_Length").activeSelf || Obj(Pv + "/EditTips").activeSelf);
        Assert.NotNull(Scene.Find(Ep + "Object_Fix07(Clone)"));
        // After a second the preview is gone, the editor's Edit panel is back, and the level file
        // holds exactly what GetJson returns.
        Do("wait 1");
        Assert.Null(Scene.Find(Pv));
        Assert.True(Obj(Editor + "/Edit").activeSelf);
        Assert.Equal(editor.GetJson(), File.ReadAllText(LevelFile("1001")));
        // The 2 by 2 size is only a start, because LoadImage resizes the texture to the image it
        // reads; the thumbnail must decode and be 512 wide.
        Texture2D png = new Texture2D(2, 2);
        Assert.True(png.LoadImage(File.ReadAllBytes(Path.Combine(Levels, "MapBrief", "level_1001.png"))));
        Assert.Equal(512, png.width);
        Do("click Btn_close");
        Do("click Close");
        // After both closes, the list's first row shows the saved thumbnail at its 512 width.
        Assert.Equal(512, Get<RawImage>("Canvas/Edit_MapLis/Scroll View/Content/0/sp_map").texture.width);
    }

    [Fact]
    public void SaveAndCloseSavesThenReturnsToTheList()
    {
        OpenLevel();
        Do("click Btn_close");
        // Choosing SaveAgain from the close prompt saves the new level and its thumbnail, then
        // removes the editor and shows the level list.
        Do("click SaveAgain");
        Do("wait 1");
        Assert.Contains("Edit_FallCoin", File.ReadAllText(LevelFile("1001")));
        Assert.True(File.Exists(Path.Combine(Levels, "MapBrief", "level_1001.png")));
        Assert.Null(Scene.Find(Editor));
        Assert.True(Obj("Canvas/Edit_MapLis").activeSelf);
    }
}
