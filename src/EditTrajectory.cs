/*
 * Edits one curved trajectory line on a UI canvas: three draggable handles (Left, Bezier_01,
 * Right) define a cubic Bezier that is sampled into a 100-point LineRenderer, and Move and Rotate
 * handles shift and turn the whole line. Awake finds the child objects and wires the drag events,
 * and Start applies the texture and builds the first curve and colliders. Each handle drag redraws
 * the curve, and the end of a drag also rebuilds the click colliders that raise EveneBtnSelect. An
 * EditorLis panel created in InitUI sends centre, mirror, angle and width changes back, and
 * LoadJson and ToJson move the state to and from JSON with "x|y" point strings.
 */
using LitJson;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class EditTrajectory : MonoBehaviour {
    public ED_Void EveneBtnSelect;
    public string TextureName = "component";
    /// <summary>
    /// Start values for the four Bezier control points; UpdateBezier overwrites all four from the
    /// handle positions before they are used.
    /// </summary>
    Vector2 PosValue0 = new Vector2 (200, 0);
    Vector2 PosValue1 = new Vector2 (100, 0);
    Vector2 PosValue2 = new Vector2 (-100, 0);
    Vector2 PosValue3 = new Vector2 (-200, 0);

    /// <summary>
    /// Colliders built along the line. This class destroys their GameObjects before each rebuild in
    /// EndDrag, so only one set exists after it runs.
    /// </summary>
    List<Collider2D> Lis_LineRect = new List<Collider2D> ();
    public Bezier myBezier;
    LineRenderer sLineRenderer;
    Image start_pos;
    Image end_pos;
    RectTransform Editor;
    RectTransform F_Bezier_01;
    RectTransform F_Bezier_02;
    RectTransform F_Left;
    RectTransform F_Right;

    CanvasGroup AlphaEditorPoint;
    RectTransform Rect_LineRenderer;
    RectTransform Rect_Move;

    private EditorLis sEditorLis;
    bool isSelect = true;
    /// <summary>
    /// Shows or hides the edit points, the handle container and the EditorLis panel together.
    /// InitUI must have run first, because the setter touches objects found there.
    /// </summary>
    public bool IsSelect {
        get => isSelect;
        set {
            isSelect = value;
            AlphaEditorPoint.gameObject.SetActive (isSelect);
            Editor.gameObject.SetActive (isSelect);
            sEditorLis.gameObject.SetActive (isSelect);
        }
    }
    void Awake () {
        InitUI ();
    }
    /// <summary>
    /// Runs after Awake, so the child references already exist. EndDrag redraws the curve again and
    /// builds the first colliders at the current width.
    /// </summary>
    private void Start () {
        ClickNewTexture (TextureName);
        UpdateBezier (null, Vector2.zero);
        EndDrag (null, Vector2.zero);
    }
    private void InitUI () {
        sLineRenderer = WJUtils.FindComponent<LineRenderer> (gameObject, "Line");
        Rect_LineRenderer = WJUtils.FindComponent<RectTransform> (gameObject, "Line");
        Editor = WJUtils.FindComponent<RectTransform> (gameObject, "Editor");
        F_Bezier_01 = WJUtils.FindComponent<RectTransform> (gameObject, "Bezier_01");
        F_Bezier_02 = WJUtils.FindComponent<RectTransform> (gameObject, "Bezier_02");
        F_Left = WJUtils.FindComponent<RectTransform> (gameObject, "Left");
        F_Right = WJUtils.FindComponent<RectTransform> (gameObject, "Right");
        start_pos = WJUtils.FindComponent<Image> (gameObject, "start_pos");
        end_pos = WJUtils.FindComponent<Image> (gameObject, "end_pos");
        WJUtils.FindComponent<UGUIDrag> (gameObject, "Bezier_01").Event_Draging += UpdateBezier;
        WJUtils.FindComponent<UGUIDrag> (gameObject, "Left").Event_Draging += UpdateBezier;
        WJUtils.FindComponent<UGUIDrag> (gameObject, "Right").Event_Draging += UpdateBezier;
        WJUtils.FindComponent<UGUIDrag> (gameObject, "Bezier_01").Event_DragEnd += EndDrag;
        WJUtils.FindComponent<UGUIDrag> (gameObject, "Left").Event_DragEnd += EndDrag;
        WJUtils.FindComponent<UGUIDrag> (gameObject, "Right").Event_DragEnd += EndDrag;

        AlphaEditorPoint = WJUtils.FindComponent<CanvasGroup> (gameObject, "EditorPoint");
        Rect_Move = WJUtils.FindComponent<RectTransform> (gameObject, "Move");
        WJUtils.FindComponent<UGUIDrag> (gameObject, "Move").Event_Draging += DragMoveLine;
        WJUtils.FindComponent<UGUIDrag> (gameObject, "Rotate").Event_BeginDraging += BeginDrag;
        WJUtils.FindComponent<UGUIDrag> (gameObject, "Rotate").Event_Draging += DragRotate;
        // UpdateBezier writes indices 0 to 99, so this count has to stay at 100 or match that
        // loop.
        sLineRenderer.positionCount = 100;

        // The panel is parented to this object, and its callbacks route editor-list changes into
        // the handlers below.
        sEditorLis = PanelManager.Create<EditorLis> ("UI/Prefab/Edit/EditorLis", gameObject, (panel) => {
            panel.EditorTypr = EditMapEditor.TagerType.Trajectory;
            panel.ED_Centered += OnClickCentered;
            panel.ED_Mirroring += OnClickMirroring;
            panel.ED_ChangeRectObj_01 += OnChangeAngles01;
            panel.ED_ChangeLineWidth += OnChangeLineWidth;
        });
    }
    void OnClickCentered () {
        // Only x is reset, so the line keeps its height. The Move handle is placed on the line so
        // that later drags start from there.
        Rect_LineRenderer.anchoredPosition = new Vector2 (0, Rect_LineRenderer.anchoredPosition.y);
        Rect_Move.anchoredPosition = Rect_LineRenderer.anchoredPosition;
    }
    void OnClickMirroring () {
        // Mirrors the position about the vertical centre; for example, x 150 becomes -150 with y
        // unchanged.
        Rect_LineRenderer.anchoredPosition = new Vector2 (Rect_LineRenderer.anchoredPosition.x * -1, Rect_LineRenderer.anchoredPosition.y);
        Rect_Move.anchoredPosition = Rect_LineRenderer.anchoredPosition;
    }
    void OnChangeAngles01 (float angles) {
        Rect_LineRenderer.localEulerAngles = new Vector3 (0, 0, angles);
        // Echoes the angle back into the panel's input so both show the same value.
        sEditorLis.ChangeInput01 (angles);
    }
    /// <summary>
    /// The slider value from 0 to 1 maps to a width of 0 to 100, as for a drawn line. The markers
    /// and colliders follow as after a handle drag.
    /// </summary>
    void OnChangeLineWidth (float arg0) {
        sLineRenderer.startWidth = 100 * arg0;
        sLineRenderer.endWidth = sLineRenderer.startWidth;
        EndDrag (null, Vector2.zero);
    }
    void ClickNewTexture (string textureName) {
        TextureName = textureName;
        // Each call creates a fresh Material, so the old one is destroyed first; Unity does not
        // release created materials on its own.
        Destroy (sLineRenderer.material);
        sLineRenderer.material = new Material (Shader.Find ("UI/Unlit/Detail"));
        sLineRenderer.material.mainTexture = UGUITexture.GetLineTexture (textureName);
    }
    void DragMoveLine (RectTransform p1, Vector2 p2) {
        // The line follows the drag position reported by the Move handle.
        Rect_LineRenderer.anchoredPosition = p2;
    }
    void BeginDrag (RectTransform p1, Vector2 p2) {
        // Stores where the rotate drag began; DragRotate measures every later angle against this
        // point.
        StartClickPos = p2;
    }
    void EndDrag (RectTransform p1, Vector2 p2) {
        // Redraws first so the colliders are built from the final curve points.
        UpdateBezier (p1, p2);
        for (int i = 0; i < Lis_LineRect.Count; i++) {
            Destroy (Lis_LineRect[i].gameObject);
        }
        Lis_LineRect.Clear ();
        Lis_LineRect = LineTool.TrajectoryCreateCollider (sLineRenderer, sLineRenderer.transform, sLineRenderer.startWidth, 1, false);
        for (int i = 0; i < Lis_LineRect.Count; i++) {
            // Each collider gets an almost transparent Image the size of its CapsuleCollider2D so
            // that UGUI pointer events reach it. A collider object without a CapsuleCollider2D
            // would fail here.
            var _img = Lis_LineRect[i].gameObject.AddComponent<Image> ();
            _img.color = new Color (1, 1, 1, 0.001f);
            _img.rectTransform.sizeDelta = Lis_LineRect[i].gameObject.GetComponent<CapsuleCollider2D> ().size;
            // A click anywhere on the line raises EveneBtnSelect when a listener is set.
            Lis_LineRect[i].gameObject.AddComponent<UGUIEvent> ().onPointerClick += (t) => {
                if (EveneBtnSelect != null) {
                    EveneBtnSelect ();
                }
            };
        }
    }
    public void DragRotate (RectTransform dragObj, Vector2 end) {
        // The current drag position is negated before the angle is measured around the origin.
        float angles = LineTool.GetAngle (StartClickPos, Vector2.zero, -end);
        // A step whose angle is above 100 is dropped without turning the line.
        if (angles > 100) {
            return;
        }
        // The step is added to the current z rotation, and then the Rotate handle is snapped back
        // to the centre.
        Rect_LineRenderer.localEulerAngles = new Vector3 (0, 0, Rect_LineRenderer.localEulerAngles.z + angles);
        dragObj.anchoredPosition = Vector2.zero;
        sEditorLis.ChangeInput01 (Rect_LineRenderer.localEulerAngles.z);
    }
    Vector2 StartClickPos;
    void UpdateBezier (RectTransform p1, Vector2 p2) {
        // Both inner control points come from the Bezier_01 handle, so Bezier_02 does not shape
        // the curve drawn here.
        PosValue0 = F_Left.anchoredPosition;
        PosValue1 = F_Bezier_01.anchoredPosition;
        PosValue2 = F_Bezier_01.anchoredPosition;
        // The end markers are squares as wide as the line; a width of 40 gives 40 by 40.
        start_pos.rectTransform.sizeDelta = new Vector2 (sLineRenderer.startWidth, sLineRenderer.startWidth);
        end_pos.rectTransform.sizeDelta = new Vector2 (sLineRenderer.startWidth, sLineRenderer.startWidth);
        PosValue3 = F_Right.anchoredPosition;
        myBezier = new Bezier (PosValue0, PosValue1, PosValue2, PosValue3);
        // Samples t from 0.01 to 1.00: i = 1 gives t 0.01 at index 0, and i = 100 gives t 1.0 at
        // index 99, so t = 0 itself is never sampled.
        for (int i = 1; i <= 100; i++) {
            Vector3 positon = myBezier.GetPointAtTime (i * 0.01f);
            sLineRenderer.SetPosition (i - 1, positon);
        }
        // The start and end markers sit on the first and last sampled points.
        start_pos.rectTransform.anchoredPosition = sLineRenderer.GetPosition (0);
        end_pos.rectTransform.anchoredPosition = sLineRenderer.GetPosition (sLineRenderer.positionCount - 1);
    }
    bool IsCollider;
    /// <summary>
    /// Turning this off destroys the current colliders. Turning it on builds a new set without the
    /// Image and click handler that EndDrag adds.
    /// </summary>
    void ToggleIsCollider (bool arg0) {
        IsCollider = arg0;
        if (!IsCollider) {
            for (int i = 0; i < Lis_LineRect.Count; i++) {
                Destroy (Lis_LineRect[i].gameObject);
            }
            Lis_LineRect.Clear ();
        } else {
            Lis_LineRect = LineTool.TrajectoryCreateCollider (sLineRenderer, sLineRenderer.transform, sLineRenderer.startWidth, 1, false);
        }
    }
    public void LoadJson (JsonData Json_LineData) {
        // Reads the keys that ToJson writes. Every numeric value, including the integer fields, is
        // parsed with the current culture.
        string _texture = Json_LineData["texture"].ToString ();
        int _collider = int.Parse (Json_LineData["collider"].ToString ());
        int _rigidbody = int.Parse (Json_LineData["rigidbody"].ToString ());
        int _move = int.Parse (Json_LineData["move"].ToString ());
        int _bc = int.Parse (Json_LineData["showline"].ToString ());
        float _rotate = float.Parse (Json_LineData["rotate"].ToString ());
        float _LineWidth = float.Parse (Json_LineData["linewidth"].ToString ());
        // Point values are "x|y" strings; each needs at least two parts, or the indexing below
        // throws.
        string[] _Pos = Json_LineData["linepos"].ToString ().Split ('|');
        string[] _Start = Json_LineData["start"].ToString ().Split ('|');
        string[] _BezierA = Json_LineData["beziera"].ToString ().Split ('|');
        string[] _BezierB = Json_LineData["bezierb"].ToString ().Split ('|');
        string[] _end = Json_LineData["end"].ToString ().Split ('|');

        Vector2 _start = new Vector2 (float.Parse (_Start[0]), float.Parse (_Start[1]));
        Vector2 _beziera = new Vector2 (float.Parse (_BezierA[0]), float.Parse (_BezierA[1]));
        Vector2 _bezierb = new Vector2 (float.Parse (_BezierB[0]), float.Parse (_BezierB[1]));
        Vector2 _end1 = new Vector2 (float.Parse (_end[0]), float.Parse (_end[1]));

        ClickNewTexture (_texture);
        Rect_LineRenderer.anchoredPosition = new Vector2 (float.Parse (_Pos[0]), float.Parse (_Pos[1]));
        Rect_Move.anchoredPosition = Rect_LineRenderer.anchoredPosition;
        Rect_LineRenderer.localEulerAngles = new Vector3 (0, 0, _rotate);
        sEditorLis.ChangeInput01 (_rotate);
        sLineRenderer.startWidth = _LineWidth;
        sLineRenderer.endWidth = _LineWidth;
        // Both inner handles are set from beziera, matching UpdateBezier's use of a single inner
        // point.
        F_Left.anchoredPosition = _start;
        F_Bezier_01.anchoredPosition = _beziera;
        F_Bezier_02.anchoredPosition = _beziera;
        F_Right.anchoredPosition = _end1;
        // Rebuilds the colliders from the renderer's current points after the handles are placed.
        ToggleIsCollider (true);
    }

    /// <summary>
    /// Returns the object body without the outer braces, so the caller has to wrap it. Points are
    /// written as "x|y" strings, the format LoadJson splits on. linewidth is a bare number, written
    /// with a dot in any culture, which LoadJson also accepts because it parses the value's text.
    /// </summary>
    public string ToJson () {
        string outData = "\"name\":\"Edit_Trajectory\",";
        outData += "\"linepos\":\"" + Rect_LineRenderer.anchoredPosition.x + "|" + Rect_LineRenderer.anchoredPosition.y + "\",";
        outData += "\"rotate\":\"" + Rect_LineRenderer.localEulerAngles.z + "\",";
        outData += "\"start\":\"" + F_Left.anchoredPosition.x + "|" + F_Left.anchoredPosition.y + "\",";
        outData += "\"beziera\":\"" + F_Bezier_01.anchoredPosition.x + "|" + F_Bezier_01.anchoredPosition.y + "\",";
        outData += "\"bezierb\":\"" + F_Bezier_02.anchoredPosition.x + "|" + F_Bezier_02.anchoredPosition.y + "\",";
        outData += "\"end\":\"" + F_Right.anchoredPosition.x + "|" + F_Right.anchoredPosition.y + "\",";
        outData += "\"linewidth\":" + sLineRenderer.startWidth.ToString (CultureInfo.InvariantCulture) + ",";
        // These four fields are written as the fixed values 1, 0, 0 and 1, whatever the editor
        // state.
        outData += "\"collider\":" + 1 + ",";
        outData += "\"rigidbody\":" + 0 + ",";
        outData += "\"move\":" + 0 + ",";
        outData += "\"showline\":" + 1 + ",";
        outData += "\"texture\":\"" + TextureName + "\"";
        return outData;
    }
}
