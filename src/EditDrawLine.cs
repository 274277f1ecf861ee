/*
 * Builds and edits one 2D line object on a UI canvas: a LineRenderer drawn from draggable point
 * handles or from a resizable fixation box, with optional colliders and a Rigidbody2D. Awake wires
 * all sliders, toggles, buttons and drag events once, then ChangeType picks a shape, creates its
 * default points and UI state, and UpdateCollider rebuilds physics from the renderer or the box
 * size. Point handles share Lis_LinePointData and SelcetIndex, and each handle's GameObject name
 * holds its PointIndex, which is parsed back to find it. ToJson writes the state as JSON members,
 * and LoadJson restores it through the same handlers.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class EditDrawLine : MonoBehaviour
{
    /// <summary>
    /// Values are stored as integers by ToJson and cast back by LoadJson, and the dropdown's option
    /// index is cast straight to this enum, so the member order must stay aligned with Lis_Optios.
    /// </summary>
    public enum LineType
    {
        Track,
        RingLine,
        Line,
        Triangle,//三角形
        Rectangle,//矩形
        CircleLine,
        CircleRing,
    }
    public RectTransform Editor;
    /// <summary>
    /// Renderer whose positions are the drawn shape; its positions are in the local space of
    /// Rect_Side, which shares the "Line" object.
    /// </summary>
    private LineRenderer Line_Side;
    private RectTransform Rect_Side;
    private EditFixation Editor_Fixation;
    private CanvasGroup Editor_Alpha;
    private Transform EditorPoint;
    private CanvasGroup EditorPointGroup;
    private RectTransform PointModel;
    /// <summary>
    /// Holds the single non-segment collider, either a PolygonCollider2D or a CircleCollider2D, so
    /// UpdateCollider can destroy whichever one exists before rebuilding.
    /// </summary>
    private Collider2D cPolygonCollider2D;

    private Rigidbody2D cRigidbody2D;

    private Slider Slider_EditorPoint;
    private Slider Slider_LineWidth;
    private Toggle Toggle_IsLoop;
    private Toggle Toggle_IsCollider;
    private Toggle Toggle_Rigidbody;
    private Toggle Toggle_Move;
    private Toggle Toggle_Line;
    public bool IsSelect
    {
        get { return isSelect; }
        // Showing or hiding the selection always closes the EditorLis panel as well.
        set
        {
            isSelect = value;
            Editor_Fixation.gameObject.SetActive(isSelect);
            EditorPoint.gameObject.SetActive(isSelect);
            Editor.gameObject.SetActive(isSelect);
            EditorLis.gameObject.SetActive(false);
        }
    }
    private bool isSelect = true;
    public LineType E_LineType = LineType.Line;
    private bool IsShowLine = true;
    private bool IsLoop;

    private bool IsCollider;

    private bool IsRigidbody;

    private bool IsMove;

    private string TextureName = "component";
    private Dropdown sDropdown;
    private List<string> Lis_Optios = new List<string>();


    private UGUIDrag AllMove;

    private RectTransform EditorLis;
    /// <summary>
    /// Segment colliders returned by LineTool.TrajectoryCreateCollider for Line and CircleLine
    /// shapes; destroyed and cleared on every UpdateCollider call.
    /// </summary>
    private List<Collider2D> Lis_LineRect = new List<Collider2D>();
    /// <summary>
    /// List order is creation order, not drawing order; PointIndex is the renderer slot, so after
    /// an insert the list and the slots differ.
    /// </summary>
    private List<LinePointData> Lis_LinePointData = new List<LinePointData>();
    /// <summary>
    /// Position in Lis_LinePointData of the handle whose edit panel is open, or -1 when none is
    /// open; every panel action checks it first.
    /// </summary>
    private int SelcetIndex = -1;
    /// <summary>
    /// One draggable handle for a renderer point, with its edit panel and coordinate inputs.
    /// </summary>
    class LinePointData
    {
        public int PointIndex;
        public RectTransform Rect_Point;
        public RectTransform PointEditPanel;
        public InputField Input_X;
        public InputField Input_Y;
        public LinePointData(int index,Vector2 pos, RectTransform model, Transform parent)
        {
            PointIndex = index;
            Rect_Point = GameObject.Instantiate<RectTransform>(model, parent);
            Rect_Point.anchoredPosition = pos;
            // The name is the index as text because OnClickOpenEditPanel and DragMovePoint find
            // the handle again by parsing this name.
            Rect_Point.name = string.Empty + PointIndex;
            Rect_Point.gameObject.SetActive(true);
            Input_X = WJUtils.FindComponent<InputField>(Rect_Point.gameObject, "Input_x");
            Input_Y = WJUtils.FindComponent<InputField>(Rect_Point.gameObject, "Input_y");
            // Seeds the inputs with the starting position, for example "-200" and "0" for the
            // first default Line point.
            Input_X.text = string.Empty + Rect_Point.anchoredPosition.x;
            Input_Y.text = string.Empty + Rect_Point.anchoredPosition.y;

        }
    }
    private void Awake()
    {
        Line_Side = WJUtils.FindComponent<LineRenderer>(gameObject, "Line");
        Rect_Side = WJUtils.FindComponent<RectTransform>(gameObject, "Line");

        Editor = WJUtils.FindComponent<RectTransform>(gameObject, "Editor");
        Editor_Alpha = WJUtils.FindComponent<CanvasGroup>(gameObject, "Editor_Fixation");
        Editor_Fixation = WJUtils.FindComponent<EditFixation>(gameObject, "Editor_Fixation");
        // The fixation box reports position, size and rotation on drag, which reshapes triangle,
        // rectangle and circle outlines.
        Editor_Fixation.Event_DragSize += OnChangeSize;
        AllMove = WJUtils.FindComponent<UGUIDrag>(gameObject, "AllMove");
       
        AllMove.Event_Draging += DragSelf;

        EditorPoint = WJUtils.FindComponent<Transform>(gameObject, "EditorPoint");
        EditorPointGroup = WJUtils.FindComponent<CanvasGroup>(gameObject, "EditorPoint");
        PointModel = WJUtils.FindComponent<RectTransform>(gameObject, "PointModel");

        UGUIDrag Move = WJUtils.FindComponent<UGUIDrag>(gameObject, "Move");
        Move.Event_Draging += DragMoveLine;


        EditorLis = WJUtils.FindComponent<RectTransform>(gameObject,"EditorLis");

        // The open and close buttons share one handler that flips the panel's active state.
        Button b = WJUtils.FindComponent<Button>(gameObject, "OpenEditorLis");
        b.onClick.AddListener(OnClickOpenEditorLis);

        Button b1 = WJUtils.FindComponent<Button>(gameObject, "CloseEditorLis");
        b1.onClick.AddListener(OnClickOpenEditorLis);

        Slider_EditorPoint = WJUtils.FindComponent<Slider>(gameObject, "EditorPointSlider");
        Slider_LineWidth= WJUtils.FindComponent<Slider>(gameObject, "LineWidth");
        Slider_EditorPoint.onValueChanged.AddListener(OnEditorPointSlider);
        Slider_LineWidth.onValueChanged.AddListener(OnClicLineWidth);

        Button black = WJUtils.FindComponent<Button>(gameObject, "black");
        black.onClick.AddListener(() => { ClickNewTexture("black"); });
        Button white = WJUtils.FindComponent<Button>(gameObject, "component");
        white.onClick.AddListener(() => { ClickNewTexture("component"); });

        Toggle_IsLoop = WJUtils.FindComponent<Toggle>(gameObject,"Toggle_IsLoop");
        Toggle_IsCollider = WJUtils.FindComponent<Toggle>(gameObject, "Toggle_IsCollider");
        Toggle_Rigidbody = WJUtils.FindComponent<Toggle>(gameObject, "Toggle_Rigidbody");
        Toggle_Move = WJUtils.FindComponent<Toggle>(gameObject, "Toggle_Move");
        Toggle_Line = WJUtils.FindComponent<Toggle>(gameObject, "Toggle_Line");

        Toggle_IsLoop.onValueChanged.AddListener(TogglIsLoop);
        Toggle_IsCollider.onValueChanged.AddListener(ToggleIsCollider);
        Toggle_Rigidbody.onValueChanged.AddListener(ToggleRigidbody);
        Toggle_Move.onValueChanged.AddListener(ToggleMove);
        Toggle_Line.onValueChanged.AddListener(ToggleLine);

        sDropdown = WJUtils.FindComponent<Dropdown>(gameObject,"Dropdown");

        // Seven options in enum order, so option index n becomes LineType n; index 0 sits in the
        // Track slot and DropdownChanged rejects it.
        Lis_Optios.Add("这项必选（不能选这项）");
        Lis_Optios.Add("RingLine(多边形)");
        Lis_Optios.Add("Line(普通线)");
        Lis_Optios.Add("Triangle（三角形）");
        Lis_Optios.Add("Rectangle（矩形）");
        Lis_Optios.Add("CircleLine（圆形线形碰撞）");
        Lis_Optios.Add("CircleRing（封闭圆碰撞）");
        sDropdown.AddOptions(Lis_Optios);
        sDropdown.onValueChanged.AddListener(DropdownChanged);

        // Builds the default material before the first shape is drawn.
        ClickNewTexture(TextureName);
        // Called with no arguments, so the object starts as a plain Line with two points.
        ChangeType();//Line
    }

    /// <summary>
    /// Handles a fixation-box drag: p1 is position, p2 size and p3 rotation in degrees, all applied
    /// to Rect_Side before the outline is rebuilt in local space centred on the box.
    /// </summary>
    private void OnChangeSize(Vector2 p1, Vector2 p2, float p3)
    {
        Rect_Side.anchoredPosition = p1;
        Rect_Side.sizeDelta = p2;
        Rect_Side.localEulerAngles = new Vector3(0, 0, p3);
        if (E_LineType == LineType.Triangle)
        {
            // Apex at top centre and base corners at the bottom; for a 200 by 100 box this gives
            // (0,50), (-100,-50) and (100,-50).
            Line_Side.SetPosition(0, new Vector2(0, p2.y * 0.5f));
            Line_Side.SetPosition(1, new Vector2(-p2.x * 0.5f, -p2.y * 0.5f));
            Line_Side.SetPosition(2, new Vector2(p2.x * 0.5f, -p2.y * 0.5f));
        }
        else if (E_LineType == LineType.Rectangle)
        {
            // Corners run clockwise from top-left, matching the order UpdateCollider uses for the
            // rectangle polygon.
            Line_Side.SetPosition(0, new Vector2(-p2.x * 0.5f, p2.y * 0.5f));
            Line_Side.SetPosition(1, new Vector2(p2.x * 0.5f, p2.y * 0.5f));
            Line_Side.SetPosition(2, new Vector2(p2.x * 0.5f, -p2.y * 0.5f));
            Line_Side.SetPosition(3, new Vector2(-p2.x * 0.5f, -p2.y * 0.5f));
        }
        else if (E_LineType == LineType.CircleLine || E_LineType == LineType.CircleRing)
        {
            // The radius follows half the box height; circles keep the box square through IsEqual,
            // set in ChangeType.
            DrawCircle(p2.y * 0.5f);
        }
        // Runs after the renderer is rewritten because the triangle collider reads renderer
        // positions.
        UpdateCollider();
    }

    /// <summary>
    /// Resets to a shape: destroys all point handles, then sets toggles, sliders, default points
    /// and the edit mode for the chosen type. With isLoadJson true the renderer's position count is
    /// kept and no default points are made, since LoadJson sets the positions itself.
    /// </summary>
    public void ChangeType(LineType setType = LineType.Line, bool isLoadJson = false)
    {
        // Only handle objects are destroyed here; existing colliders are replaced later by
        // UpdateCollider.
        for(int a = 0; a < Lis_LinePointData.Count; a++)
        {
            Destroy(Lis_LinePointData[a].Rect_Point.gameObject);
        }
        if (!isLoadJson)
        {
            Line_Side.positionCount = 0;
        }
        Lis_LinePointData.Clear();
        E_LineType = setType;
        switch (setType)
        {
            case LineType.Track:
                // Setting isOn fires the toggle's handler when the value changes, so these lines
                // also update IsLoop, IsCollider and the collider.
                Toggle_IsLoop.isOn = false;
                Toggle_IsLoop.interactable = true;
                Toggle_IsCollider.isOn = false;
                Toggle_IsCollider.interactable = false;

                if (!isLoadJson)
                {
                    // Each CreatePoint(Vector2) call appends a handle and grows the renderer by
                    // one position.
                    CreatePoint(new Vector2(-200, 0));
                    CreatePoint(new Vector2(200, 0));
                }
                // Free-form types show the point handles and hide the fixation box, which also
                // shows the AllMove drag area.
                OnEditorPointSlider(1);
                Slider_EditorPoint.interactable = true;

                OnEditorFixation(0);

                // Free-form points are edited unrotated, so any box rotation from a previous shape
                // is cleared.
                Rect_Side.localEulerAngles = Vector3.zero;
                break;
            case LineType.RingLine://闭环线段
                // Ring lines are always closed, so loop is forced on and locked.
                Toggle_IsLoop.isOn = true;
                Toggle_IsLoop.interactable = false;
                Toggle_IsCollider.isOn = false;
                Toggle_IsCollider.interactable = true;
                if (!isLoadJson)
                {
                    CreatePoint(new Vector2(100, 0));
                    CreatePoint(new Vector2(-100, -100));
                    CreatePoint(new Vector2(100, -100));
                }
                OnEditorPointSlider(1);
                Slider_EditorPoint.interactable = true;
                OnEditorFixation(0);
                Rect_Side.localEulerAngles = Vector3.zero;
                break;
            case LineType.Line:
                Toggle_IsLoop.isOn = false;
                Toggle_IsLoop.interactable = true;
                Toggle_IsCollider.isOn = false;
                Toggle_IsCollider.interactable = true;
                if (!isLoadJson)
                {
                    CreatePoint(new Vector2(-200, 0));
                    CreatePoint(new Vector2(200, 0));
                }
                OnEditorPointSlider(1);
                Slider_EditorPoint.interactable = true;
                OnEditorFixation(0);
                Rect_Side.localEulerAngles = Vector3.zero;
                break;
            case LineType.Triangle:
                Toggle_IsLoop.isOn = true;
                Toggle_IsLoop.interactable = false;
                Toggle_IsCollider.isOn = false;
                Toggle_IsCollider.interactable = true;
                if (!isLoadJson)
                {
                    // These handles are hidden by the slider call below; they exist here to size
                    // the renderer and give it starting corners.
                    CreatePoint(new Vector2(100, 0));
                    CreatePoint(new Vector2(-100, -100));
                    CreatePoint(new Vector2(100, -100));
                }
                OnEditorPointSlider(0);
                Slider_EditorPoint.interactable = false;

                // Fixed shapes are edited through the fixation box instead of through point
                // handles.
                OnEditorFixation(1);
                Editor_Fixation.IsEqual = false;
                UpdateCollider();
                break;
            case LineType.Rectangle:
                Toggle_IsLoop.isOn = true;
                Toggle_IsLoop.interactable = false;
                Toggle_IsCollider.isOn = false;
                Toggle_IsCollider.interactable = true;
                if (!isLoadJson)
                {
                    CreatePoint(new Vector2(-100, 100));
                    CreatePoint(new Vector2(100, 100));
                    CreatePoint(new Vector2(100, -100));
                    CreatePoint(new Vector2(-100, -100));
                }
                OnEditorPointSlider(0);
                Slider_EditorPoint.interactable = false;
                OnEditorFixation(1);
                Editor_Fixation.IsEqual = false;
                UpdateCollider();
                break;
            case LineType.CircleLine:
                // Circle outlines already close themselves through the overlapping points from
                // DrawCircle, so loop is forced off.
                IsLoop = false;
                Toggle_IsLoop.isOn = false;
                Toggle_IsLoop.interactable = false;
                Toggle_IsCollider.isOn = false;
                Toggle_IsCollider.interactable = true;
                // Draws the default circle of radius 50 with 103 positions.
                DrawCircle();
                OnEditorPointSlider(0);
                Slider_EditorPoint.interactable = false;
                OnEditorFixation(1);
                Editor_Fixation.IsEqual = true;
                UpdateCollider();
                break;
            case LineType.CircleRing:
                IsLoop = false;
                Toggle_IsLoop.isOn = false;
                Toggle_IsLoop.interactable = false;
                Toggle_IsCollider.isOn = false;
                Toggle_IsCollider.interactable = true;
                DrawCircle();
                OnEditorPointSlider(0);
                Slider_EditorPoint.interactable = false;
                OnEditorFixation(1);
                Editor_Fixation.IsEqual = true;
                UpdateCollider();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Option 0 is refused and the dropdown is set back to the current type; any other option
    /// resets the shape only when it differs from the current type.
    /// </summary>
    private void DropdownChanged(int arg0)
    {
        if (arg0 == 0)
        {
            Debug.LogError("禁选项");
            sDropdown.value = (int)E_LineType;
        }
        else
        {
            if (sDropdown.value != (int)E_LineType)
            {
                ChangeType((LineType)arg0);
                // Pushes the current Rect_Side position, size and rotation into the fixation box
                // so it matches the new shape.
                Editor_Fixation.SetSizeStart(Rect_Side.anchoredPosition,Rect_Side.sizeDelta, Rect_Side.localEulerAngles.z);
                return;
            }
        }
    }

    /// <summary>
    /// Inserts a handle beside an existing one: isRight puts it one slot after index, otherwise at
    /// index. Every point at or after that slot moves up one. Example: slots 0,1,2 and a right add
    /// on 1 give slot 2; the old 2 becomes 3 and the new handle takes 2.
    /// </summary>
    void CreatePoint(int index, Vector2 pos, bool isRight)
    {
        Debug.Log(index);
        index = !isRight ? index : index + 1;
        for (int a = 0; a < Lis_LinePointData.Count; a++)
        {
            if (index <= Lis_LinePointData[a].PointIndex)
            {
                Lis_LinePointData[a].PointIndex++;
            }
        }
        CreatePoint(index, pos);
        // Names are refreshed because handles are looked up by name, and the shifted ones still
        // carry their old numbers.
        for (int a = 0; a < Lis_LinePointData.Count; a++)
        {
            Lis_LinePointData[a].Rect_Point.name = Lis_LinePointData[a].PointIndex + string.Empty;
        }
        UpdateLineTrack();
    }
    /// <summary>
    /// Appends a handle at the end and writes it into the matching renderer slot; positionCount is
    /// raised first so the slot exists.
    /// </summary>
    void CreatePoint(Vector2 pos)
    {
        int index = Lis_LinePointData.Count;
        LinePointData point =  CreatePoint(index, pos);
        Line_Side.positionCount = Lis_LinePointData.Count;
        Line_Side.SetPosition(index, point.Rect_Point.anchoredPosition);
    }
    /// <summary>
    /// Creates the handle object and wires its panel buttons, coordinate inputs and drag events to
    /// this editor; it adds to the list but leaves the renderer untouched.
    /// </summary>
    LinePointData CreatePoint(int index,Vector2 pos)
    {
        LinePointData point = new LinePointData(index, pos, PointModel, EditorPoint);
        point.PointEditPanel = WJUtils.FindComponent<RectTransform>(point.Rect_Point.gameObject, "PointEditPanel");
        Button left = WJUtils.FindComponent<Button>(point.Rect_Point.gameObject, "LeftAdd");
        Button right = WJUtils.FindComponent<Button>(point.Rect_Point.gameObject, "RightAdd");
        Button destroy = WJUtils.FindComponent<Button>(point.Rect_Point.gameObject, "Destroy");
        Button ClosePanel = WJUtils.FindComponent<Button>(point.Rect_Point.gameObject, "ClosePanel");
        InputField inputx = WJUtils.FindComponent<InputField>(point.Rect_Point.gameObject, "Input_x");
        InputField inputy = WJUtils.FindComponent<InputField>(point.Rect_Point.gameObject, "Input_y");
        left.onClick.AddListener(LeftAdd);
        right.onClick.AddListener(RightAdd);
        destroy.onClick.AddListener(DestroyPoint);
        ClosePanel.onClick.AddListener(ClosePointPanel);
        inputx.onEndEdit.AddListener(InputPointX);
        inputy.onEndEdit.AddListener(InputPointY);


        point.Rect_Point.GetComponent<UGUIDrag>().Event_Draging += DragMovePoint;
        point.Rect_Point.GetComponent<UGUIDrag>().Event_DragEnd += DragMovePointEnd;
        point.Rect_Point.GetComponent<UGUIDrag>().Event_Click += OnClickOpenEditPanel;

        Lis_LinePointData.Add(point);
        return point;
    }
    /// <summary>
    /// Rewrites the whole renderer from the handles, using each PointIndex as the slot, so the
    /// slots must run from 0 to Count-1 with no gaps.
    /// </summary>
    private void UpdateLineTrack()
    {
        Line_Side.positionCount = Lis_LinePointData.Count;
        for (int a = 0; a < Lis_LinePointData.Count; a++)
        {
            Line_Side.SetPosition(Lis_LinePointData[a].PointIndex, Lis_LinePointData[a].Rect_Point.anchoredPosition);
        }

    }
    /// <summary>
    /// Closes any open panel, then opens the panel of the clicked handle, found by the number in
    /// its name; SelcetIndex stores the list position, not PointIndex.
    /// </summary>
    void OnClickOpenEditPanel(RectTransform p1)
    {
        if (SelcetIndex != -1)
        {
            Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(false);
            SelcetIndex = -1;
        }
        int p = 0;
        if (Int32.TryParse(p1.name, out p))
        {
            for (int a = 0; a < Lis_LinePointData.Count; a++)
            {
                if (Lis_LinePointData[a].PointIndex == p)
                {
                    SelcetIndex = a;
                    Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(true);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// An empty entry is treated as 0; the new value moves the handle, then DragMovePoint refreshes
    /// its inputs and its renderer slot.
    /// </summary>
    void InputPointX(string arg0)
    {
        if (SelcetIndex != -1)
        {
            try
            {
                if (arg0 == string.Empty)
                {
                    arg0 = "0";
                }

                // Only x changes; y keeps its current value.
                Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition
                    = new Vector2(float.Parse(arg0), Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition.y);
                DragMovePoint(Lis_LinePointData[SelcetIndex].Rect_Point, Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition);
            }
            catch (Exception)
            {
                throw;
            }
        }

        UpdateLineTrack();

    }
    void InputPointY(string arg0)
    {
        if (SelcetIndex != -1)
        {
            try
            {
                if (arg0 == string.Empty)
                {
                    arg0 = "0";
                }
                // Only y changes; x keeps its current value.
                Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition
                    = new Vector2(Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition.x, float.Parse(arg0));
                DragMovePoint(Lis_LinePointData[SelcetIndex].Rect_Point, Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition);
            }
            catch (Exception)
            {
                throw;
            }
        }

        UpdateLineTrack();

    }
    /// <summary>
    /// Adds a handle 60 units left of the selected one, placed in the slot before it, and closes
    /// the panel.
    /// </summary>
    void LeftAdd()
    {
        if (SelcetIndex != -1)
        {
            Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(false);
            CreatePoint(Lis_LinePointData[SelcetIndex].PointIndex, 
                Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition - new Vector2(60, 0), false);
            SelcetIndex = -1;
        }
        UpdateLineTrack();
    }
    /// <summary>
    /// Adds a handle 60 units right of the selected one, placed in the slot after it, and closes
    /// the panel.
    /// </summary>
    void RightAdd()
    {
        if (SelcetIndex != -1)
        {
            Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(false);
            CreatePoint(Lis_LinePointData[SelcetIndex].PointIndex, 
                Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition + new Vector2(60, 0), true);
            SelcetIndex = -1;
        }
        UpdateLineTrack();
    }
    /// <summary>
    /// Removes the selected handle and moves every later slot down one so the slots stay gapless.
    /// Example: slots 0,1,2,3 with 1 removed become 0,1,2, the old 2 and 3 renamed 1 and 2.
    /// </summary>
    void DestroyPoint()
    {
        if (SelcetIndex != -1)
        {
            for (int a = 0; a < Lis_LinePointData.Count; a++)
            {
                // Compares against the selected point's own index while the selected point is
                // still in the list; it never matches itself.
                if (Lis_LinePointData[SelcetIndex].PointIndex < Lis_LinePointData[a].PointIndex)
                {
                    Lis_LinePointData[a].PointIndex -= 1;
                    Lis_LinePointData[a].Rect_Point.name = Lis_LinePointData[a].PointIndex + string.Empty;

                }
            }
            Destroy(Lis_LinePointData[SelcetIndex].Rect_Point.gameObject);
            Lis_LinePointData.RemoveAt(SelcetIndex);

            SelcetIndex = -1;
        }

        UpdateLineTrack();
    }
    void ClosePointPanel()
    {
        if (SelcetIndex != -1)
        {
            Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(false);
            SelcetIndex = -1;
        }

    }

    /// <summary>
    /// Moves the whole line by its Move handle; the point handles are not changed.
    /// </summary>
    private void DragMoveLine(RectTransform p1, Vector2 p2)
    {
        Rect_Side.anchoredPosition = p2;
    }
    /// <summary>
    /// Called while a handle is dragged: the handle found by name copies its position into its
    /// inputs and its renderer slot, while the collider waits for DragMovePointEnd.
    /// </summary>
    private void DragMovePoint(RectTransform p1, Vector2 p2)
    {
        int p = 0;
        if (Int32.TryParse(p1.name, out p))
        {
            for (int a = 0; a < Lis_LinePointData.Count; a++)
            {
                if (Lis_LinePointData[a].PointIndex == p)
                {
                    Lis_LinePointData[a].Input_X.text = Lis_LinePointData[a].Rect_Point.anchoredPosition.x + string.Empty;
                    Lis_LinePointData[a].Input_Y.text = Lis_LinePointData[a].Rect_Point.anchoredPosition.y + string.Empty;
                    Line_Side.SetPosition(Lis_LinePointData[a].PointIndex, Lis_LinePointData[a].Rect_Point.anchoredPosition);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Colliders are rebuilt once at drag end, not on every drag step.
    /// </summary>
    private void DragMovePointEnd(RectTransform p1, Vector2 p2)
    {
        if (IsCollider)
        {
            UpdateCollider();
        }
    }

    private void DragSelf(RectTransform dragObj, Vector2 pos)//拖动物体
    {
        Rect_Side.anchoredPosition = pos;
    }
    /// <summary>
    /// Rebuilds all physics shapes: removes the segment colliders and the single collider, then
    /// builds new ones for the current type if IsCollider is set. Rectangle and Triangle outlines
    /// are computed from Rect_Side size and the line width, RingLine copies renderer points, and
    /// the other types build their colliders directly.
    /// </summary>
    private void UpdateCollider()
    {
        for (int a = 0; a < Lis_LineRect.Count; a++)
        {
            Destroy(Lis_LineRect[a].gameObject);
        }
        Lis_LineRect.Clear();

        if (cPolygonCollider2D != null)
        {
            Destroy(cPolygonCollider2D);
            cPolygonCollider2D = null;
        }
        Vector2[] lineStrip = new Vector2[0];

        if (E_LineType == LineType.Rectangle)
        {
            // The box corners are pushed out by half the line width to cover the stroke; for size
            // 200 by 100 and width 10 this gives (-105,55), (105,55), (105,-55) and (-105,-55).
            lineStrip = new Vector2[]
            {
                new Vector2(-Rect_Side.sizeDelta.x*0.5f-Line_Side.startWidth*0.5f,Rect_Side.sizeDelta.y * 0.5f+ Line_Side.startWidth * 0.5f),
                new Vector2(Rect_Side.sizeDelta.x*0.5f+Line_Side.startWidth*0.5f,Rect_Side.sizeDelta.y * 0.5f+ Line_Side.startWidth * 0.5f),
                new Vector2(Rect_Side.sizeDelta.x*0.5f+Line_Side.startWidth*0.5f,-Rect_Side.sizeDelta.y * 0.5f- Line_Side.startWidth * 0.5f),
                new Vector2(-Rect_Side.sizeDelta.x*0.5f-Line_Side.startWidth*0.5f,-Rect_Side.sizeDelta.y * 0.5f- Line_Side.startWidth * 0.5f),
            };
        }
        else if (E_LineType == LineType.Triangle)
        {
            // The apex and base offsets come from LineTool factors on the renderer's three points,
            // each scaled by half the line width.
            float p1 = LineTool.GetSinDir(Line_Side.GetPosition(2), Line_Side.GetPosition(0), Line_Side.GetPosition(1)) * Line_Side.startWidth * 0.5f;
            float p2 = LineTool.GetTanDir(Line_Side.GetPosition(0), Line_Side.GetPosition(1), Line_Side.GetPosition(2)) * Line_Side.startWidth * 0.5f;

            float p0 = LineTool.GetTanDir(Line_Side.GetPosition(1), Line_Side.GetPosition(2), Line_Side.GetPosition(0)) * Line_Side.startWidth * 0.5f;

            lineStrip = new Vector2[]
            {
                new Vector2(0,Rect_Side.sizeDelta.y * 0.5f+p1),
                new Vector2(-Rect_Side.sizeDelta.x*0.5f-p2,-Rect_Side.sizeDelta.y * 0.5f- Line_Side.startWidth * 0.5f),
                new Vector2(Rect_Side.sizeDelta.x*0.5f+p0,-Rect_Side.sizeDelta.y * 0.5f- Line_Side.startWidth * 0.5f),
            };
        }
        else if (E_LineType == LineType.Line)
        {
            if (IsCollider)
            {
                // Line segments get one collider per segment from LineTool, with the loop flag
                // deciding whether the last point joins the first.
                Lis_LineRect = LineTool.TrajectoryCreateCollider(Line_Side, Line_Side.transform, Line_Side.startWidth, 1, IsLoop);
            }
        }
        else if (E_LineType == LineType.RingLine)
        {
            if (IsCollider)
            {
                // The polygon follows the renderer points directly, with no allowance for line
                // width.
                lineStrip = new Vector2[Line_Side.positionCount];
                for (int a = 0; a < Line_Side.positionCount; a++)
                {
                    lineStrip[a] = Line_Side.GetPosition(a);
                }
            }
        }
        else if(E_LineType ==LineType.CircleRing)
        {
            if (IsCollider)
            {
                CircleCollider2D circle = Line_Side.gameObject.AddComponent<CircleCollider2D>();
                // The circle radius is half the box width; circle boxes are kept square, so this
                // matches the drawn radius.
                circle.radius = Rect_Side.sizeDelta.x * 0.5f;

                // Stored in the shared field so the next rebuild destroys it.
                cPolygonCollider2D = circle;
            }
        }
        else if (E_LineType == LineType.CircleLine)
        {
            if (IsCollider)
            {
                Lis_LineRect = LineTool.TrajectoryCreateCollider(Line_Side, Line_Side.transform, Line_Side.startWidth, 1, false);
            }
        }


        // Rectangle and Triangle always fill lineStrip, but a polygon is only added when colliders
        // are on; an empty strip means no polygon.
        if (IsCollider && lineStrip.Length != 0)
        {
            if (cPolygonCollider2D == null)
            {
                cPolygonCollider2D = Line_Side.gameObject.AddComponent<PolygonCollider2D>();
            }

            (cPolygonCollider2D as PolygonCollider2D).pathCount = 1;
            (cPolygonCollider2D as PolygonCollider2D).SetPath(0, lineStrip);
        }
    }

    private void OnClickOpenEditorLis()
    {
        EditorLis.gameObject.SetActive(!EditorLis.gameObject.activeSelf);
    }


    /// <summary>
    /// A non-zero value shows the fixation box and lets it take clicks while hiding AllMove; zero
    /// does the reverse, so exactly one of the two is active.
    /// </summary>
    private void OnEditorFixation(float arg0)
    {
        Editor_Alpha.alpha = arg0;
        Editor_Alpha.gameObject.SetActive(arg0 != 0);
        Editor_Alpha.blocksRaycasts = arg0 != 0;
        AllMove.gameObject.SetActive(arg0 == 0);
    }

    /// <summary>
    /// The point handles are shown only while the group's alpha is non-zero.
    /// </summary>
    private void OnEditorPointSlider(float arg0)
    {
        EditorPointGroup.alpha = arg0;
        EditorPointGroup.gameObject.SetActive(EditorPointGroup.alpha != 0);
    }
    /// <summary>
    /// The slider value is scaled by 100, so 0.1 gives a width of 10; start and end widths are
    /// always equal.
    /// </summary>
    private void OnClicLineWidth(float arg0)
    {
        Line_Side.startWidth = 100 * arg0;
        Line_Side.endWidth = Line_Side.startWidth;
    }


    /// <summary>
    /// The old material is destroyed before a new one is made so repeated clicks do not leave
    /// materials behind; TextureName is kept for ToJson.
    /// </summary>
    private void ClickNewTexture(string textureName)
    {
        TextureName = textureName;
        Destroy(Line_Side.material);
        Line_Side.material
       = new Material(Shader.Find("UI/Unlit/Detail"));

        Line_Side.material.mainTexture = UGUITexture.GetLineTexture(textureName);
    }


    /// <summary>
    /// Sets the renderer loop, then rebuilds the collider only if one exists, since the Line
    /// collider depends on the loop flag.
    /// </summary>
    public void TogglIsLoop(bool arg0)
    {
        IsLoop = arg0;
        Line_Side.loop = IsLoop;
        if (IsCollider)
        {
            UpdateCollider();
        }
    }

    /// <summary>
    /// The rigidbody toggle can only be used while colliders are on; turning colliders off also
    /// turns it off, which fires ToggleRigidbody when the value changes.
    /// </summary>
    void ToggleIsCollider(bool arg0)
    {
        IsCollider = arg0;
        Toggle_Rigidbody.interactable = IsCollider;
        if (!IsCollider)
        {
            Toggle_Rigidbody.isOn = false;
        }
        UpdateCollider();
    }
    /// <summary>
    /// Adds at most one Rigidbody2D, with simulation off, to the line object, and removes it when
    /// the flag is cleared.
    /// </summary>
    void ToggleRigidbody(bool arg0)
    {
        IsRigidbody = arg0;
        if (!IsRigidbody)
        {
            if (cRigidbody2D != null)
            {
                Destroy(cRigidbody2D);
            }
        }
        else
        {
            if (cRigidbody2D == null)
            {
                cRigidbody2D = Line_Side.gameObject.AddComponent<Rigidbody2D>();
                cRigidbody2D.simulated = false;
            }
        }


    }

    /// <summary>
    /// Only stored, so ToJson can write it.
    /// </summary>
    void ToggleMove(bool arg0)
    {
        IsMove = arg0;
    }

    /// <summary>
    /// Only stored, so ToJson can write it.
    /// </summary>
    void ToggleLine(bool arg0)
    {
        IsShowLine = arg0;
    }

    /// <summary>
    /// Writes pointCount + 3 positions on a circle, starting at the top and going clockwise. The
    /// last three repeat the first three, so the strip overlaps its start. With the defaults, slot
    /// 0 is (0,50), slot 25 is (50,0) and slot 100 equals slot 0.
    /// </summary>
    void DrawCircle(float radius = 50, int pointCount = 100)
    {
        Line_Side.positionCount = pointCount + 3;
        for (int i = 0; i < pointCount + 3; i++)
        {
            float X = Mathf.Sin(360f * i / (pointCount) * Mathf.Deg2Rad) * radius;
            float Y = Mathf.Cos(360f * i / (pointCount) * Mathf.Deg2Rad) * radius;
            if (i >= pointCount)
            {
                X = Mathf.Sin(360f * (i - pointCount) / (pointCount) * Mathf.Deg2Rad) * radius;
                Y = Mathf.Cos(360f * (i - pointCount) / (pointCount) * Mathf.Deg2Rad) * radius;
            }
            Line_Side.SetPosition(i, new Vector2(X, Y));
        }
    }

    /// <summary>
    /// x part of the box's rotated x axis: 1 when unrotated, otherwise the cosine of the z
    /// rotation, for example 0.5 at 60 degrees.
    /// </summary>
    protected float GetXGrowX()//横轴X
    {
        if (Rect_Side.localEulerAngles == Vector3.zero)
        {
            return 1;
        }
        return Mathf.Cos(Rect_Side.localEulerAngles.z * Mathf.Deg2Rad);
    }
    /// <summary>
    /// y part of the box's rotated x axis: 0 when unrotated, otherwise the sine of the z rotation.
    /// </summary>
    protected float GetXGrowY()
    {
        if (Rect_Side.localEulerAngles == Vector3.zero)
        {
            return 0;
        }
        return Mathf.Sin(Rect_Side.localEulerAngles.z * Mathf.Deg2Rad);
    }
    /// <summary>
    /// Returns 0 when unrotated, otherwise the sine of the z rotation, for example 0.5 at 30
    /// degrees.
    /// </summary>
    protected float GetYGrowX()
    {
        if (Rect_Side.localEulerAngles == Vector3.zero)
        {
            return 0;
        }
        return Mathf.Sin(Rect_Side.localEulerAngles.z * Mathf.Deg2Rad);
    }
    /// <summary>
    /// Returns 1 when unrotated, otherwise the cosine of the z rotation.
    /// </summary>
    protected float GetYGrowY()
    {
        if (Rect_Side.localEulerAngles == Vector3.zero)
        {
            return 1;
        }
        return Mathf.Cos(Rect_Side.localEulerAngles.z * Mathf.Deg2Rad);
    }



    /// <summary>
    /// Rebuilds handles from a list of points; with fewer than two points it makes two default
    /// points at x = 200 and x = -200 instead.
    /// </summary>
    public void LoadLineJson(List<Vector2> lis_Position)
    {
        if (lis_Position.Count < 2)
        {
            CreatePoint(new Vector2(200, 0));
            CreatePoint(new Vector2(-200, 0));
        }
        else
        {
            for (int i = 0; i < lis_Position.Count; i++)
            {
                CreatePoint(lis_Position[i]);
            }
        }
    }

    /// <summary>
    /// Restores a line from JSON in the shape ToJson writes. Flags are 0 or 1 integers, position
    /// and size are "x|y" strings, and vec is a flat "x|y|" list of renderer points. The renderer
    /// is sized before ChangeType runs in load mode, so the slots survive when ChangeType skips its
    /// reset.
    /// </summary>
    public void LoadJson(JsonData Json_LineData)
    {

        LineType type = (LineType)int.Parse(Json_LineData["type"].ToString());
        string texture = Json_LineData["texture"].ToString();
        bool isLoop = int.Parse(Json_LineData["loop"].ToString()) == 1;
        bool isCollider = int.Parse(Json_LineData["collider"].ToString()) == 1;
        bool isRigidbody = int.Parse(Json_LineData["rigidbody"].ToString()) == 1;
        bool isMove = int.Parse(Json_LineData["move"].ToString()) == 1;
        bool isShowline = int.Parse(Json_LineData["showline"].ToString()) == 1;
        float rotate = float.Parse(Json_LineData["rotate"].ToString());
        float linewidth = float.Parse(Json_LineData["linewidth"].ToString());

        float lineRadius = float.Parse(Json_LineData["lineradius"].ToString());
        // Only the first two parts of linepos and size are read.
        string[] pos = Json_LineData["linepos"].ToString().Split('|');
        string[] size = Json_LineData["size"].ToString().Split('|');
        string[] vec = Json_LineData["vec"].ToString().Split('|');
        List<Vector2> lis_pos = new List<Vector2>();
        // vec ends with a separator, so Split leaves a trailing empty part; the loop stops before
        // it and reads pairs. Example: "1|2|3|4|" splits into five parts and gives (1,2) and
        // (3,4).
        for (int i = 0; i < vec.Length - 1;)
        {
            float x = float.Parse(vec[i]);
            i++;
            float y = float.Parse(vec[i]);
            i++;
            lis_pos.Add(new Vector2(x, y));
        }
        Line_Side.positionCount = lis_pos.Count;
        ClickNewTexture(texture);
        sDropdown.value =  int.Parse(Json_LineData["type"].ToString());
        ChangeType(type,true);
        Vector2 pos2 = new Vector2(float.Parse(pos[0]), float.Parse(pos[1]));
        Rect_Side.anchoredPosition = pos2;
        // The AllMove drag area is moved along with the line so it stays over it.
        AllMove.GetComponent<RectTransform>().anchoredPosition = pos2;
        Rect_Side.localEulerAngles = new Vector3(0, 0, rotate);
        Rect_Side.sizeDelta = new Vector2(float.Parse(size[0]), float.Parse(size[1]));

        // The fixation box takes the loaded position, size and rotation so later box drags start
        // from them.
        Editor_Fixation.SetSizeStart(pos2, Rect_Side.sizeDelta, rotate);
        // Free-form types rebuild editable point handles. Circles are redrawn at the loaded size,
        // and triangles and rectangles write their saved corners straight into the renderer.
        if (type == LineType.Line || type == LineType.Track || type == LineType.RingLine)
        {
            for (int i = 0; i < lis_pos.Count; i++)
            {
                CreatePoint(lis_pos[i]);
            }
        }
        else if (type == LineType.CircleRing || type == LineType.CircleLine)//不能使用位置
        {
            DrawCircle(Rect_Side.sizeDelta.y * 0.5f);
        }
        else
        {
            for (int i = 0; i < lis_pos.Count; i++)
            {
                Line_Side.SetPosition(i, lis_pos[i]);
            }
        }

        

        // The handlers run first so the flags and colliders are set even when a toggle already
        // holds the loaded value; loop comes before collider because the Line collider uses it,
        // and collider before rigidbody because it sets whether the rigidbody toggle can be used.
        TogglIsLoop(isLoop);
        ToggleIsCollider(isCollider);
        ToggleRigidbody(isRigidbody);
        ToggleMove(isMove);
        ToggleLine(isShowline);

        // Assigning isOn then makes the UI match; a handler fires again only when a value actually
        // changes.
        Toggle_IsLoop.isOn = isLoop;
        Toggle_IsCollider.isOn = isCollider;
        Toggle_Rigidbody.isOn = isRigidbody;
        Toggle_Move.isOn = isMove;
        Toggle_Line.isOn = isShowline;

        // The saved width is 100 times the slider value, so dividing by 100 restores the slider,
        // for example 10 becomes 0.1.
        Slider_LineWidth.value = linewidth / 100;
        OnClicLineWidth(linewidth / 100);
    }

    /// <summary>
    /// Returns the object's members as comma-separated JSON pairs without outer braces, so the
    /// caller must wrap them. Flags are written as 0 or 1, and linewidth, lineradius and rotate use
    /// invariant formatting; linepos, size and vec use "|" separators in the form LoadJson splits.
    /// </summary>
    public string ToJson()
    {
        string json = "\"name\":\"" + "Edit_Line" + "\",";
        json += "\"texture\":\"" + TextureName + "\",";
        json += "\"linewidth\":" + Line_Side.startWidth.ToString(CultureInfo.InvariantCulture) + ",";

        // Half the box height, the same radius DrawCircle gets from a box drag.
        json += "\"lineradius\":" + (Rect_Side.sizeDelta.y * 0.5f).ToString(CultureInfo.InvariantCulture) + ",";

        json += "\"type\":" + (int)E_LineType + ",";
        json += "\"loop\":" + ((!IsLoop) ? 0 : 1) + ",";
        json += "\"collider\":" + ((!IsCollider) ? 0 : 1) + ",";
        json += "\"rigidbody\":" + ((!IsRigidbody) ? 0 : 1) + ",";
        json += "\"move\":" + ((!IsMove) ? 0 : 1) + ",";
        json += "\"showline\":" + ((!IsShowLine) ? 0 : 1) + ",";
        json += "\"rotate\":" + Rect_Side.localEulerAngles.z.ToString(CultureInfo.InvariantCulture) + ",";

        json += "\"linepos\":\"" + Rect_Side.anchoredPosition.x + "|" + Rect_Side.anchoredPosition.y + "\",";
        json += "\"size\":\"" + Rect_Side.sizeDelta.x + "|" + Rect_Side.sizeDelta.y + "\",";

        // Every renderer position goes out as x|y| with a trailing separator, which LoadJson's
        // pair loop expects.
        string pos = string.Empty;
        for (int a = 0; a < Line_Side.positionCount; a++)
        {
            pos += Line_Side.GetPosition(a).x + "|" + Line_Side.GetPosition(a).y + "|";
        }

        json += "\"vec\":\"" + pos + "\"";

        return json;
    }
    /// <summary>
    /// Returns only the renderer positions in the same flat "x|y|" form as the vec member of
    /// ToJson, for example "-200|0|200|0|" for the default Line.
    /// </summary>
    public string LineToJson()
    {
        string json = string.Empty;
     
        for (int a = 0; a < Line_Side.positionCount; a++)
        {
            json += Line_Side.GetPosition(a).x + "|" + Line_Side.GetPosition(a).y + "|";
        }
      

        return json;
    }


}
