/*
 * Edits a rubber band that a LineRenderer draws between two draggable handles, Left and Right,
 * whose y is forced to 0. The segment therefore always lies along the local x axis of "Line",
 * whose RectTransform carries the band's offset and rotation. A handle drag rebuilds the line
 * ends, the endpoint images, the select box and the texture tiling. The Move handle drags the
 * offset and the Rotate handle adds rotation. The shared EditorLis panel centres, mirrors and sets
 * the angle. Awake wires everything up and Start applies the texture before the first layout.
 * LoadJson and ToJson round-trip offset, angle, handle positions and texture name.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 编辑橡皮绳
/// </summary>
public class EditRubber : MonoBehaviour
{
    /// <summary>
    /// 橡皮绳纹理名称
    /// </summary>
    public string TextureName = "Rubber_mid";
    /// <summary>
    /// 事件选择
    /// </summary>
    public ED_Void EveneBtnSelect;
    /// <summary>
    /// 贝兹曲线对象
    /// </summary>
    public Bezier myBezier;
    /// <summary>
    /// 线-渲染
    /// </summary>
    private LineRenderer sLineRenderer;
    /// <summary>
    /// 起始点位
    /// </summary>
    private Image start_pos;
    /// <summary>
    /// 终点位置
    /// </summary>
    private Image end_pos;
    /// <summary>
    /// 选择区域图标
    /// </summary>
    private Image Sp_Select;
    /// <summary>
    /// 编辑器界面
    /// </summary>
    private RectTransform Editor;
    /// <summary>
    /// 固定器-左边
    /// </summary>
    private RectTransform F_Left;
    /// <summary>
    /// 固定器-右边
    /// </summary>
    private RectTransform F_Right;
    /// <summary>
    /// 样条线-移动
    /// </summary>
    private RectTransform Rect_Move;
    /// <summary>
    /// 线-渲染器整体
    /// </summary>
    private RectTransform Rect_LineRenderer;
    /// <summary>
    /// 编辑器列表
    /// </summary>
    private EditorLis sEditorLis;
    /// <summary>
    /// 编辑器轴点
    /// </summary>
    private RectTransform EditorPoint;

    /// <summary>
    /// 起始点击位置。主要用于旋转线
    /// </summary>
    Vector2 StartClickPos;
    /// <summary>
    /// 左边端点的位置
    /// </summary>
    Vector2 PosValue0 = new Vector2(200, 0);
    /// <summary>
    /// 右边端点的位置
    /// </summary>
    Vector2 PosValue3 = new Vector2(-200, 0);
    /// <summary>
    /// 是否选择中
    /// </summary>
    private bool isSelect = true;

    #region 属性
    /// <summary>
    /// The setter touches fields filled in InitUI, so it must not be used before Awake.
    /// </summary>
    public bool IsSelect
    {
        get { return isSelect; }
        set
        {
            isSelect = value;
            EditorPoint.gameObject.SetActive(isSelect);
            Editor.gameObject.SetActive(isSelect);
            sEditorLis.gameObject.SetActive(isSelect);
            // When the band is deselected, the select area drops to alpha 0.01. It is almost
            // invisible, but the Image and the Button on the same "select" object still take
            // clicks, so the band can be reselected.
            Sp_Select.color = isSelect ? new Color(0, 0, 0, 0.5f) : new Color(0, 0, 0, 0.01f);

        }
    }
    #endregion

    #region 系统方法
    private void Awake()
    {
        InitUI();
    }
    /// <summary>
    /// The texture is set before the first layout because ClickNewTexture replaces the material.
    /// Laying out first would set mainTextureScale on a material that is then destroyed.
    /// </summary>
    private void Start()
    {
        // 编辑初始化选择一个锚点
        ClickNewTexture(TextureName);
        // 初始化线条
        UpdateLinePos(null, Vector2.zero);

        // EndDrag simply forwards to UpdateLinePos, so this repeats the same layout with the same
        // handle positions.
        EndDrag(null, Vector2.zero);
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    private void InitUI()
    {
        // 获取依赖
        sLineRenderer = WJUtils.FindComponent<LineRenderer>(gameObject, "Line");
        // The LineRenderer and this RectTransform live on the same "Line" object. Moving or
        // rotating this transform therefore moves or rotates the drawn band as a whole.
        Rect_LineRenderer = WJUtils.FindComponent<RectTransform>(gameObject, "Line");
        // 编辑器界面
        Editor = WJUtils.FindComponent<RectTransform>(gameObject, "Editor");
        // 固定器-左边
        F_Left = WJUtils.FindComponent<RectTransform>(gameObject, "Left");
        // 固定器-右边
        F_Right = WJUtils.FindComponent<RectTransform>(gameObject, "Right");
        // 起始点
        start_pos = WJUtils.FindComponent<Image>(gameObject, "start_pos");
        // 终点
        end_pos = WJUtils.FindComponent<Image>(gameObject, "end_pos");
        // 事件拖动锚点
        WJUtils.FindComponent<UGUIDrag>(gameObject, "Left").Event_Draging += UpdateLinePos;
        // Both handles share one handler, which reads both handle positions each time, so it does
        // not matter which handle moved.
        WJUtils.FindComponent<UGUIDrag>(gameObject, "Right").Event_Draging += UpdateLinePos;
        WJUtils.FindComponent<UGUIDrag>(gameObject, "Left").Event_DragEnd += EndDrag;
        // Layout is also redone when a drag ends, so the final handle position is applied even if
        // the last drag event was missed.
        WJUtils.FindComponent<UGUIDrag>(gameObject, "Right").Event_DragEnd += EndDrag;

        // 选择区域
        Sp_Select = WJUtils.FindComponent<Image>(gameObject, "select");
        // 选择按钮
        WJUtils.FindComponent<Button>(gameObject, "select").onClick.AddListener(OnClickSelect);

        //编辑器-轴点
        EditorPoint = WJUtils.FindComponent<RectTransform>(gameObject, "EditorPoint");
        // 绳索身体
        Rect_Move = WJUtils.FindComponent<RectTransform>(gameObject, "Move");
        //  设置偏移量
        WJUtils.FindComponent<UGUIDrag>(gameObject, "Move").Event_Draging += DragMoveLine;
        // 设置旋转事件
        WJUtils.FindComponent<UGUIDrag>(gameObject, "Rotate").Event_BeginDraging += BeginDrag;
        // Rotation needs both events: BeginDraging records the reference point that every later
        // Draging call measures against.
        WJUtils.FindComponent<UGUIDrag>(gameObject, "Rotate").Event_Draging += DragRotate;

        // 加载编辑器列表界面
        sEditorLis = PanelManager.Create<EditorLis>
                             (
                                  "UI/Prefab/Edit/EditorLis",
                                  gameObject,
                                  obj =>
                                  {
                                      // 修改编辑器界面的编辑类型
                                      obj.EditorTypr = EditMapEditor.TagerType.Rubber;
                                      // 设置居中事件
                                      obj.ED_Centered += OnClickCentered;
                                      // 设置镜像事件
                                      obj.ED_Mirroring += OnClickMirroring;
                                      // 设置角度事件
                                      obj.ED_ChangeRectObj_01 += OnChangeAngles01;

                                  }
                                  , Ease: Ease.InOutSine
                             );
    }
    #endregion

    #region 自定义方法
    /// <summary>
    /// 点击居中
    /// </summary>
    private void OnClickCentered()
    {
        // Only x is zeroed, e.g. (80, 40) becomes (0, 40). The Move handle is then set to the same
        // place because DragMoveLine copies the handle position onto the line, so the two must
        // stay equal.
        Rect_LineRenderer.anchoredPosition = new Vector2(0, Rect_LineRenderer.anchoredPosition.y);
        Rect_Move.anchoredPosition = Rect_LineRenderer.anchoredPosition;
    }

    /// <summary>
    /// 点击镜像
    /// </summary>
    private void OnClickMirroring()
    {
        // Mirroring negates x, e.g. (80, 40) becomes (-80, 40), with the Move handle kept in step
        // as in centring.
        Rect_LineRenderer.anchoredPosition = new Vector2(Rect_LineRenderer.anchoredPosition.x * -1, Rect_LineRenderer.anchoredPosition.y);
        Rect_Move.anchoredPosition = Rect_LineRenderer.anchoredPosition;
    }
    /// <summary>
    /// 改变角度01
    /// </summary>
    /// <param name="angles">角度</param>
    private void OnChangeAngles01(float angles)
    {
        // Sets the absolute angle, then writes it back into the panel's input.
        Rect_LineRenderer.localEulerAngles = new Vector3(0, 0, angles);
        sEditorLis.ChangeInput01(angles);
    }
    /// <summary>
    /// 点击代理-线段材质
    /// </summary>
    private void ClickNewTexture(string textureName)
    {
        // Each call builds a fresh material from the "UI/Unlit/Detail" shader and destroys the
        // previous one first, so repeated calls do not pile up instances.
        TextureName = textureName;
        //---清除材质
        Destroy(sLineRenderer.material);
        sLineRenderer.material = new Material(Shader.Find("UI/Unlit/Detail"));
        sLineRenderer.material.mainTexture = UGUITexture.GetLineTexture(textureName);
    }

    /// <summary>
    /// 拖动移动线
    /// </summary>
    private void DragMoveLine(RectTransform p1, Vector2 p2)
    {
        // The line follows the Move handle's anchored position directly; the pointer position p2
        // is not used.
        Rect_LineRenderer.anchoredPosition = p1.anchoredPosition;
    }

    /// <summary>
    /// 点击选择
    /// </summary>
    private void OnClickSelect()
    {
        if (EveneBtnSelect != null)
        {
            EveneBtnSelect();
        }
    }

    /// <summary>
    /// 开始拖动
    /// </summary>
    private void BeginDrag(RectTransform p1, Vector2 p2)
    {
        // Stores the pointer position at drag start; DragRotate measures every later angle from
        // it.
        StartClickPos = p2;
    }
    /// <summary>
    /// 结束拖动
    /// </summary>
    private void EndDrag(RectTransform p1, Vector2 p2)
    {
        UpdateLinePos(p1, p2);
    }

    /// <summary>
    /// 拖动旋转
    /// </summary>
    /// <param name="dragObj"></param>
    /// <param name="end"></param>
    public void DragRotate(RectTransform dragObj, Vector2 end)
    {
        // The angle is computed between StartClickPos and the negated pointer position about the
        // origin. Results over 100 are discarded, per the note on the return.
        float ang = LineTool.GetAngle(StartClickPos, Vector2.zero, -end);
        if (ang > 100)
        {
            return; //这是处理旋转中分为两段问题
        }
        // Rotation accumulates: each event adds ang to the current z, e.g. 330 + 5 gives 335.
        Rect_LineRenderer.localEulerAngles = new Vector3(0, 0, Rect_LineRenderer.localEulerAngles.z + ang);
        // The Rotate handle snaps back to the origin after every step, so it never drifts away
        // from the line's pivot.
        dragObj.anchoredPosition = Vector2.zero;
        //----信息面板
        sEditorLis.ChangeInput01(Rect_LineRenderer.localEulerAngles.z);
    }

    /// <summary>
    /// 更新线渲染位置
    /// </summary>
    private void UpdateLinePos(RectTransform p1, Vector2 p2)
    {
        // Forcing y to 0 confines both handles to the line's local x axis, so the band stays
        // straight along that axis.
        F_Left.anchoredPosition = new Vector2(F_Left.anchoredPosition.x, 0);
        F_Right.anchoredPosition = new Vector2(F_Right.anchoredPosition.x, 0);

        PosValue0 = new Vector2(F_Left.anchoredPosition.x, 0);
        PosValue3 = new Vector2(F_Right.anchoredPosition.x, 0);

        // Only indices 0 and 1 are written, so the band is a single straight segment from Left to
        // Right.
        sLineRenderer.SetPosition(0, PosValue0);
        sLineRenderer.SetPosition(1, PosValue3);
        start_pos.rectTransform.anchoredPosition = sLineRenderer.GetPosition(0);
        // Reads the last point, which is index 1 while the renderer holds two points.
        end_pos.rectTransform.anchoredPosition = sLineRenderer.GetPosition(sLineRenderer.positionCount - 1);

        //选择区域和作用区域
        Sp_Select.rectTransform.anchoredPosition = (PosValue3 + PosValue0) * .5f;
        // Because both ends have y = 0, the direction is (1,0) or (-1,0). With the default values
        // Left at 200 and Right at -200, it is (-1,0) and the box is turned to match.
        Sp_Select.rectTransform.localEulerAngles = new Vector3(0, 0, WJUtils.CalcIncludedAngle(new Vector2(1, 0), (PosValue3 - PosValue0).normalized));
        // The box spans the full gap and is 40 high, e.g. ends at 200 and -200 give a centre of
        // (0,0) and a size of (400, 40).
        Sp_Select.rectTransform.sizeDelta = new Vector2(Vector2.Distance(PosValue3, PosValue0), 40);
        //纹理平铺
        float distance = Vector3.Distance(sLineRenderer.GetPosition(0), sLineRenderer.GetPosition(1));
        // Tiling repeats the texture once per line width, e.g. a length of 400 with
        // widthMultiplier 20 gives 20 repeats, so the texture is not stretched as the band
        // lengthens.
        sLineRenderer.material.mainTextureScale = new Vector2(distance / sLineRenderer.widthMultiplier, 1);
    }
    #endregion

    #region 对外接口

    public void LoadJson(JsonData Json_LineData)
    {
        // Requires the keys "texture", "rotate", "linepos", "start" and "end", each holding a
        // string; "linepos", "start" and "end" use the "x|y" form written by ToJson.
        var textureType = Json_LineData["texture"].ToString();
        float angles = float.Parse(Json_LineData["rotate"].ToString());
        var Arrlinepos = Json_LineData["linepos"].ToString().Split('|');
        var Arrstart = Json_LineData["start"].ToString().Split('|');
        var Arrend = Json_LineData["end"].ToString().Split('|');
        Vector2 start = new Vector2(float.Parse(Arrstart[0]), float.Parse(Arrstart[1]));
        Vector2 end = new Vector2(float.Parse(Arrend[0]), float.Parse(Arrend[1]));
        // 编辑初始化选择一个锚点
        ClickNewTexture(textureType);


        Rect_LineRenderer.anchoredPosition = new Vector2(float.Parse(Arrlinepos[0]), float.Parse(Arrlinepos[1]));
        // The Move handle is kept equal to the line position for the same reason as in
        // OnClickCentered.
        Rect_Move.anchoredPosition = Rect_LineRenderer.anchoredPosition;
        Rect_LineRenderer.localEulerAngles = new Vector3(0, 0, angles);
        sEditorLis.ChangeInput01(angles);

        // Only the handles are placed here. The segment, endpoint images, select box and tiling
        // are rebuilt from them by UpdateLinePos, which Start and every handle drag call.
        F_Left.anchoredPosition = start;
        F_Right.anchoredPosition = end;

    }

    public string ToJson()
    {
        // Like the rocket, this emits brace-less pairs with every value as a string, e.g.
        // "name":"Edit_Rubber","linepos":"0|40","rotate":"15","start":"200|0","end":"-200|0","texture":"Rubber_mid".
        string json = "\"name\":\"Edit_Rubber\",";    //名称
        json += "\"linepos\":\"" + Rect_LineRenderer.anchoredPosition.x + "|" + Rect_LineRenderer.anchoredPosition.y + "\",";
        json += "\"rotate\":\"" + Rect_LineRenderer.localEulerAngles.z + "\",";
        json += "\"start\":\"" + F_Left.anchoredPosition.x + "|" + F_Left.anchoredPosition.y + "\",";
        json += "\"end\":\"" + F_Right.anchoredPosition.x + "|" + F_Right.anchoredPosition.y + "\",";
        json += "\"texture\":\"" + TextureName + "\"";
        return json;

    }
    #endregion

}
