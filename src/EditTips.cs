/*
 * Lets the user edit a polyline in the UI: numbered control points drive a LineRenderer and a row
 * of dotted-line images drawn between them. Each point lives in Lis_LinePointData. Its PointIndex
 * gives its place along the line, while its place in the list is just creation order. Its
 * GameObject name is kept equal to that PointIndex, so that drag and click callbacks can find the
 * point again. After any change to the points, UpdateLineTrack pushes them into the LineRenderer
 * and rebuilds the segment images. ToJson and LoadJson save and restore the line offset, the loop
 * flag and the "x|y|" point list.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditTips : MonoBehaviour
{
    /// <summary>
    /// 点击选择对象回调
    /// </summary>
    public ED_Void EveneBtnSelect;

    /// <summary>
    /// When true, the EditorLis panel stays hidden, both in Start and every time IsSelect is set.
    /// </summary>
    public bool isTestLine;

    public RectTransform Editor;
    /// <summary>
    /// 是否是正在编辑
    /// </summary>
    public bool IsSelect
    {
        get { return isSelect; }
        set
        {
            // Shows or hides the control points and the editors. The segment images stay active,
            // so their "select" buttons can still raise OnClickSelect.
            isSelect = value;
            EditorPoint.gameObject.SetActive(isSelect);
            Editor.gameObject.SetActive(isSelect);
            if (isTestLine)
            {
                sEditorLis.gameObject.SetActive(false);
            }
            else
            {
                sEditorLis.gameObject.SetActive(isSelect);
            }
            // Only the existing segments are tinted: a strong tint (alpha 0.5) when selected,
            // nearly clear (alpha 0.01) when not. Segments rebuilt later by UpdateLineImage keep
            // whatever colour the Sp_Dotline template has.
            if (isSelect)
            {
                for (int i = 0; i < Lis_Image.Count; i++)
                {
                    WJUtils.FindComponent<Image>(Lis_Image[i].gameObject, "select").color = new Color(0, 0, 0, 0.5f);
                }
            }
            else
            {
                for (int i = 0; i < Lis_Image.Count; i++)
                {
                    WJUtils.FindComponent<Image>(Lis_Image[i].gameObject, "select").color = new Color(0, 0, 0, 0.01f);
                }
            }
        }
    }

    LineRenderer Line_Side;//线对象
    RectTransform Rect_Side;//线对象
    Transform EditorPoint;//控制点集合
    CanvasGroup EditorPointGroup;
    /// <summary>
    /// Template cloned for every control point. Start hides it and its own edit panel after the
    /// default points have been created from it.
    /// </summary>
    RectTransform PointModel;//控制点模型
    Image Sp_Dotline;//虚线
   
    /// <summary>
    /// 编辑界面
    /// </summary>
    EditorLis sEditorLis;
    /// <summary>
    /// 是否闭合
    /// </summary>
    bool IsLoop;

    void Awake()
    {
        Editor = WJUtils.FindComponent<RectTransform>(gameObject, "Editor");
        Line_Side = WJUtils.FindComponent<LineRenderer>(gameObject, "Line");//线对象
        Rect_Side = WJUtils.FindComponent<RectTransform>(gameObject, "Line");//线对象
        EditorPoint = WJUtils.FindComponent<Transform>(gameObject, "EditorPoint");//控制点集合
        EditorPointGroup = WJUtils.FindComponent<CanvasGroup>(gameObject, "EditorPoint");
        PointModel = WJUtils.FindComponent<RectTransform>(gameObject, "PointModel");//控制点模型
        Sp_Dotline = WJUtils.FindComponent<Image>(gameObject, "dotline");//虚线
       // The EditorLis panel is created under this object and tagged as a Tips editor. IsSelect
       // and Start later toggle it.
       sEditorLis= PanelManager.Create<EditorLis>("UI/Prefab/Edit/EditorLis",gameObject,(panel)=> {
            panel.EditorTypr = EditMapEditor.TagerType.Tips;
           });
        // Must run after Line_Side has been found above, because it replaces that renderer's
        // material.
        ClickNewTexture();
    }

    // Use this for initialization
    void Start()
    {
        // Adds two default points 200 units apart, but only when nothing such as LoadJson has
        // already put at least two positions into the line.
        if (Line_Side.positionCount<2)
        {
            CreatePoint(new Vector2(-100, -100));
            CreatePoint(new Vector2(100, -100));

        }
        PointModel.gameObject.SetActive(false);
        WJUtils.FindComponent<RectTransform>(PointModel.gameObject, "PointEditPanel").gameObject.SetActive(false);
        if (isTestLine)
        {
            sEditorLis.gameObject.SetActive(false);
        }
    }
    bool isSelect = true;

   
    /// <summary>
    /// 点击新纹理
    /// </summary>
    void ClickNewTexture() {
        // Destroys the renderer's current material before assigning a freshly built one, so the
        // old instance is not left behind.
        Destroy(Line_Side.material);


        Line_Side.material = new Material(Shader.Find("UI/Unlit/Detail"));
        Line_Side.material.mainTexture = UGUITexture.GetLineTexture("component");

    }
    List<LinePointData> Lis_LinePointData = new List<LinePointData>();
    List<Image> Lis_Image = new List<Image>();
    /// <summary>
    /// One control point. PointIndex is its position on the line. Rect_Point is the draggable
    /// handle and PointEditPanel its editor. The X and Y fields mirror the handle's anchored
    /// position.
    /// </summary>
    class LinePointData
    {
        public int PointIndex;
        public RectTransform Rect_Point;
        public RectTransform PointEditPanel;
        public InputField Input_X;
        public InputField Input_Y;
        public LinePointData(int index, Vector2 pos, RectTransform model, Transform parent)
        {
            PointIndex = index;
            Rect_Point = GameObject.Instantiate(model.gameObject, parent).GetComponent<RectTransform>();
            Rect_Point.anchoredPosition = pos;
            // The name carries the PointIndex as text. Callbacks parse it back, so every
            // renumbering has to rename the handles too.
            Rect_Point.name = PointIndex + "";
            Rect_Point.gameObject.SetActive(true);
            Input_X = WJUtils.FindComponent<InputField>(Rect_Point.gameObject, "Input_x");
            Input_Y = WJUtils.FindComponent<InputField>(Rect_Point.gameObject, "Input_y");
            Input_X.text = "" + Rect_Point.anchoredPosition.x;
            Input_Y.text = "" + Rect_Point.anchoredPosition.y;
        }

    }
    /// <summary>
    /// Inserts a point next to the point with PointIndex index: just after it when isRight,
    /// otherwise at its place, pushing it one step along. Example: with points 0,1,2, a right
    /// insert at 1 makes index 2, point 2 becomes 3, and the new point takes 2.
    /// </summary>
    void CreatePoint(int index, Vector2 pos,bool isRight)
    {
        Debug.Log(index);
        index = isRight ? index + 1 : index;
        // Makes room by shifting every point at or after the insertion slot up by one, before the
        // new point takes that slot.
        for (int i = 0; i < Lis_LinePointData.Count; i++)
        {
            if (index <= Lis_LinePointData[i].PointIndex)
            {
                Lis_LinePointData[i].PointIndex++;
            }
        }
        CreatePoint(index, pos);
        // Renames every handle so that each name matches its new PointIndex.
        for (int i = 0; i < Lis_LinePointData.Count; i++)
        {
            Lis_LinePointData[i].Rect_Point.name =Lis_LinePointData[i].PointIndex+"";
        }
        UpdateLineTrack();
    }
    /// <summary>
    /// Appends a point at the end of the line, with PointIndex equal to the current count. LoadJson
    /// and LoadLineJson use it for each saved position.
    /// </summary>
    void CreatePoint(Vector2 pos)
    {
        int index = Lis_LinePointData.Count;
        LinePointData point = CreatePoint(index, pos);
        // The position count has to grow before SetPosition can write the new last index.
        Line_Side.positionCount = Lis_LinePointData.Count;
        Line_Side.SetPosition(index, point.Rect_Point.anchoredPosition);
        UpdateLineTrack();
    }
    /// <summary>
    /// Builds a point, wires its buttons, input fields and drag events, and appends it to the list.
    /// It does not touch the LineRenderer: callers follow it with UpdateLineTrack.
    /// </summary>
    LinePointData CreatePoint(int index, Vector2 pos) {
     LinePointData point = new LinePointData(index, pos, PointModel, EditorPoint);//控制点集合
        point.PointEditPanel = WJUtils.FindComponent<RectTransform>(point.Rect_Point.gameObject, "PointEditPanel");
        WJUtils.FindComponent<Button>(point.Rect_Point.gameObject, "LeftAdd").onClick.AddListener(LeftAdd);
        WJUtils.FindComponent<Button>(point.Rect_Point.gameObject, "RightAdd").onClick.AddListener(RightAdd);
        WJUtils.FindComponent<Button>(point.Rect_Point.gameObject, "Destroy").onClick.AddListener(DestroyPoint);
        WJUtils.FindComponent<Button>(point.Rect_Point.gameObject, "ClosePanel").onClick.AddListener(ClosePointPanel);
        WJUtils.FindComponent<InputField>(point.Rect_Point.gameObject, "Input_x").onEndEdit.AddListener(InputPointX);
        WJUtils.FindComponent<InputField>(point.Rect_Point.gameObject, "Input_y").onEndEdit.AddListener(InputPointY);
        point.Rect_Point.GetComponent<UGUIDrag>().Event_Draging += DragMovePoint;
        point.Rect_Point.GetComponent<UGUIDrag>().Event_Click += OnClickOpenEditPanel;
        Lis_LinePointData.Add(point);
        // The edit panel is moved out of the handle, under EditorPoint at its origin. It therefore
        // no longer moves with the handle and has to be destroyed separately.
        point.PointEditPanel.parent = EditorPoint.transform;
        point.PointEditPanel.anchoredPosition = Vector2.zero;
        point.PointEditPanel.gameObject.SetActive(false);
            return point;
    }
    /// <summary>
    /// 更新路线
    /// </summary>
    void UpdateLineTrack()
    {
        // Sets the position count to the number of points. Each point then writes its spot by
        // PointIndex, so the line keeps logical order whatever the list order.
        Line_Side.positionCount = Lis_LinePointData.Count;
        for (int i = 0; i < Lis_LinePointData.Count; i++)
        {
            Line_Side.SetPosition(Lis_LinePointData[i].PointIndex, Lis_LinePointData[i].Rect_Point.anchoredPosition);
        }
        UpdateLineImage();
    }
    /// <summary>
    /// 更新路线图
    /// </summary>
   void UpdateLineImage()
    {
    // The segments are rebuilt from scratch every time, so old images are destroyed first.
    for (int i = 0; i < Lis_Image.Count; i++)
    {
            Destroy(Lis_Image[i].gameObject);
    }
        Lis_Image.Clear();
        Vector2 self = Vector2.zero;
        // Steps through the PointIndex values 0 to Count-1. Each step finds the point with that
        // index and joins it to the point found before it. Three points give two segments, or
        // three when IsLoop adds the closing one.
        for (int i = 0; i < Lis_LinePointData.Count; i++)
        {
            if (i == 0)
            {
                for (int j = 0; j < Lis_LinePointData.Count; j++)
                {
                    if (Lis_LinePointData[j].PointIndex == 0)
                    {
                        self = Lis_LinePointData[j].Rect_Point.anchoredPosition;
                    }
                }
            }
            else
            {
                Vector2 selfPos=Vector2.zero;
                for (int j = 0; j < Lis_LinePointData.Count; j++)
                {
                    if (Lis_LinePointData[j].PointIndex == i)
                    {
                        selfPos= Lis_LinePointData[j].Rect_Point.anchoredPosition ;
                    }
                }
                // Draws the segment from the previous point to this one, then makes this point the
                // start of the next segment.
                CreateImage(self,selfPos);
                self = selfPos;
                //首位相连
                if (i == Lis_LinePointData.Count-1 && IsLoop)
                {
                    // Closing segment from the last point back to the point with PointIndex 0. It
                    // is drawn only when IsLoop is on.
                    for (int j = 0; j < Lis_LinePointData.Count; j++)
                    {
                        if (Lis_LinePointData[j].PointIndex == 0)
                        {
                            selfPos = Lis_LinePointData[j].Rect_Point.anchoredPosition;
                        }
                    }
                    CreateImage(self, selfPos);
                }
            }
         
        }
    }
    /// <summary>
    /// 创建图组件
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    void CreateImage(Vector2 a,Vector2 b) {

        // The dashed segment is a clone of the Sp_Dotline template, placed under this object
        // rather than under EditorPoint.
        Image ins = GameObject.Instantiate(Sp_Dotline, transform);
        ins.gameObject.SetActive(true);
        float mag = Vector2.Distance(a, b);
        // The width is the distance between the two points and the height is the sprite's own
        // texture height. Example: a=(0,0), b=(100,0) gives width 100, centred at (50,0).
        ins.rectTransform.sizeDelta = new Vector2(mag, ins.sprite.textureRect.height);
        ins.rectTransform.anchoredPosition = (b + a) * 0.5f ;
        // Rotates the image about Z so that its local right axis follows the direction from a to
        // b.
        ins.rectTransform.localEulerAngles = new Vector3(0, 0, WJUtils.CalcIncludedAngle(Vector2.right, (b-a).normalized));
        Lis_Image.Add(ins);
        WJUtils.FindComponent<Button>(ins.gameObject, "select").onClick.AddListener(OnClickSelect);
    }
    /// <summary>
    /// Position in Lis_LinePointData, not a PointIndex, of the point whose edit panel is open. -1
    /// means none is open.
    /// </summary>
    int SelcetIndex = -1;
    /// <summary>
    /// 点击打开编辑界面
    /// </summary>
    /// <param name="p1"></param>
    void OnClickOpenEditPanel(RectTransform p1) {
        // Only one edit panel can be open at a time, so any open panel is closed before another is
        // opened.
        if (SelcetIndex != -1)
        {
            Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(false);
            SelcetIndex = -1;
        }
        int index = 0;
        // Turns the handle's name back into a PointIndex, then records that point's list position
        // as the selection.
        if (int.TryParse(p1.name, out index))
        {
            for (int i = 0; i < Lis_LinePointData.Count; i++)
            {
                if (Lis_LinePointData[i].PointIndex == index)
                {
                    SelcetIndex = i;
                    Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(true);
                    break;
                }
            }
        }
        
    }
    /// <summary>
    /// 文本输入回调X
    /// </summary>
    /// <param name="arg0"></param>
    void InputPointX(string arg0) {
        if (SelcetIndex != -1)
        {
            try
            {
                // An empty field counts as 0. Text that float.Parse cannot read throws out of this
                // callback.
                if (arg0==string.Empty)
                {
                arg0 = "0";
                }
                Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition = new Vector2(float.Parse(arg0), Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition.y);
                // Feeds the new position through the drag path, so that the input fields and the
                // renderer are updated the same way as for a drag.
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
    /// 文本输入回调Y
    /// </summary>
    /// <param name="arg0"></param>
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
                Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition = new Vector2(Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition.x,float.Parse(arg0));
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
    /// 向左插值
    /// </summary>
    void LeftAdd(){
        if (SelcetIndex != -1)
        {
            Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(false);
            // New point placed 60 units left of the selected one and inserted at its PointIndex.
            // The selection is cleared, because list positions have changed.
            CreatePoint(Lis_LinePointData[SelcetIndex].PointIndex, Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition - new Vector2(60,0),false);
            SelcetIndex = -1;
        }
        UpdateLineTrack();
    }
    /// <summary>
    /// 向右插值
    /// </summary>
    void RightAdd()
    {
        if (SelcetIndex != -1)
        {
            Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(false);
            // New point placed 60 units right of the selected one and inserted just after it on
            // the line.
            CreatePoint(Lis_LinePointData[SelcetIndex].PointIndex, Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition + new Vector2(60, 0),true);
            SelcetIndex = -1;
        }
        UpdateLineTrack();
    }
    /// <summary>
    /// 删除当前线
    /// </summary>
    void DestroyPoint() {
        if (SelcetIndex != -1)
        {
            // Renumbers and renames every point after the one being removed, so that PointIndex
            // values stay 0 to Count-1 with no gap.
            for (int i = 0; i < Lis_LinePointData.Count; i++)
            {
                if (Lis_LinePointData[SelcetIndex].PointIndex < Lis_LinePointData[i].PointIndex)
                {
                    Lis_LinePointData[i].PointIndex--;
                    Lis_LinePointData[i].Rect_Point.name = Lis_LinePointData[i].PointIndex + "";
                }
            }

            Destroy(Lis_LinePointData[SelcetIndex].Rect_Point.gameObject);
            // The panel was moved out of the handle's hierarchy at creation, so destroying the
            // handle would not remove it.
            Destroy(Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject);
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
    /// 拖拽移动轨迹
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    void DragMoveLine(RectTransform p1,Vector2 p2)
    {
        // Moves the whole line object. ToJson saves this offset as "linepos".
        Rect_Side.anchoredPosition=(p2);    
    }
    /// <summary>
    /// 拖拽移动轨迹
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    void DragMovePoint(RectTransform p1,Vector2 p2)
    {
        int index = 0;
        // Finds the dragged point through its name. The move then updates only that point's
        // renderer position, not the whole track.
        if (int.TryParse(p1.name, out index))
        {
            for (int i = 0; i < Lis_LinePointData.Count; i++)
            {
                if (Lis_LinePointData[i].PointIndex == index)
                {
                    // Dragging a point also selects it and opens its panel, so the typed-input
                    // callbacks then act on that point.
                    if (!Lis_LinePointData[i].PointEditPanel.gameObject.activeSelf)
                    {
                        OnClickOpenEditPanel(Lis_LinePointData[i].Rect_Point);
                    }
                    
                    Lis_LinePointData[i].Input_X.text = "" + Lis_LinePointData[i].Rect_Point.anchoredPosition.x;
                    Lis_LinePointData[i].Input_Y.text = "" + Lis_LinePointData[i].Rect_Point.anchoredPosition.y;
                    Line_Side.SetPosition(Lis_LinePointData[i].PointIndex, Lis_LinePointData[i].Rect_Point.anchoredPosition);

                    break;
                }
            }
        }
        // The segment images are rebuilt on every drag step, because they are separate objects
        // from the LineRenderer.
        UpdateLineImage();
    }
    /// <summary>
    ///点击选取自身
    /// </summary>
    void OnClickSelect() {
        if (EveneBtnSelect!=null)
        {
            EveneBtnSelect();
        }
    }
    /// <summary>
    /// 触发首位相连
    /// </summary>
    /// <param name="arg0"></param>
    public void TogglIsLoop(bool arg0) {
        // The flag drives both the renderer's own loop and the closing dotted segment drawn in
        // UpdateLineImage.
        IsLoop = arg0;
        Line_Side.loop = IsLoop;
        UpdateLineTrack();
    }
    /// <summary>
    /// 尝试获取数据，失败取替代文本
    /// </summary>
    /// <param name="Json_LineData"></param>
    /// <param name="key"></param>
    /// <param name="catchKey"></param>
    /// <returns></returns>
    string TryGetData(JsonData Json_LineData,string key,string catchKey="")
    {
        // A missing key or a failing read returns catchKey, which is an empty string unless
        // another fallback is given.
        try
        {
            return Json_LineData[key].ToString();
        }
        catch (Exception)
        {
            return catchKey;
        }
    }
    /// <summary>
    /// 通过轨迹数据加载
    /// </summary>
    /// <param name="lis_Position"></param>
    public void LoadLineJson(List<Vector2> lis_Position)
    {
        // With fewer than two positions the saved data is ignored, and two default points 400
        // units apart are created instead.
        if (lis_Position.Count<2)
        {
            CreatePoint(new Vector2(200, 0));
            CreatePoint(new Vector2(-200, 0));
            return;
        }
        for (int i = 0; i < lis_Position.Count; i++)
        {
            CreatePoint( lis_Position[i]);
        }

    }
    /// <summary>
    /// 将路径保存为。Json数据
    /// </summary>
    /// <returns></returns>
    public string LineToJson()
    {
        string linepos = string.Empty;
        // Writes each renderer position as "x|y|", so the string ends with a separator. Only x and
        // y are kept.
        for (int i = 0; i < Line_Side.positionCount; i++)
        {
            linepos += Line_Side.GetPosition(i).x + "|" + Line_Side.GetPosition(i).y + "|";
        }
        return linepos;
    }
    /// <summary>
    /// 通过JsonObj加载
    /// </summary>
    /// <param name="Json_LineData"></param>
    public void LoadJson(JsonData Json_LineData)
    {
        string linepos = TryGetData(Json_LineData, "linepos");
        string[] linepos_ = linepos.Split('|');
        // Data with no "linepos" leaves the line where it is.
        if (linepos_.Length >= 2)
            Rect_Side.anchoredPosition = new Vector2(float.Parse(linepos_[0]), float.Parse(linepos_[1]));
        // The loop defaults to on when the key is missing. A value such as "0" turns it off, and
        // text that is not an integer throws.
        bool loop = int.Parse( TryGetData(Json_LineData, "loop" ,"1")) == 1;
        string vec = (TryGetData(Json_LineData, "vec"));
        string[] vecs = vec.Split('|');
        List<Vector2> posList = new List<Vector2>();
        // The trailing "|" from saving leaves an empty last element, hence Length-1. Example:
        // "10|20|30|40|" splits into 5 parts and yields (10,20) and (30,40).
        for (int i = 0; i < vecs.Length - 1; i++)
        {
            float a = float.Parse(vecs[i]);
            // Advances an extra step so that each pass reads one x,y pair.
            i++;
            float b = float.Parse(vecs[i]);
            posList.Add(new Vector2(a, b));
        }
        for (int i = 0; i < posList.Count; i++)
        {
            CreatePoint(posList[i]);
        }
        // Runs after the points exist, so the closing segment can be drawn.
        TogglIsLoop(loop);
    }

    /// <summary>
    /// 转换为Json类型
    /// </summary>
    /// <returns></returns>
    public string ToJson()
    {
        // Builds comma-separated JSON members with no outer braces. "linepos" and "vec" are quoted
        // "|"-joined strings, and "loop" is a bare 1 or 0, the form LoadJson reads.
        string Json_obj = "\"name\":\"Edit_Tips\",";

        Json_obj += "\"linepos\":\"" + Rect_Side.anchoredPosition.x + "|" + Rect_Side.anchoredPosition.y + "\",";
        Json_obj += "\"loop\":"+ (IsLoop?1:0) + ",";
   
        string vec = string.Empty;

        for (int i = 0; i < Line_Side.positionCount; i++)
        {
            vec += Line_Side.GetPosition(i).x + "|" + Line_Side.GetPosition(i).y + "|";
        }
        Json_obj += "\"vec\":\"" + vec + "\"";
        return Json_obj;
    }
}
