/*
 * Lets a rocket icon be placed by editing the position and z rotation of ObjIcon, keeping an
 * EditFixation handle and an EditorLis panel in step with it. Centre, mirror and angle events from
 * the panel change ObjIcon and then push its position, size and angle to the handle through
 * SetSizeStart. Drags on the handle come back through Event_DragSize, move and turn ObjIcon, and
 * echo the angle into the panel. LoadJson and ToJson round-trip the position and angle. Awake must
 * run before either, since it fills every referenced field.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 编辑火箭
/// </summary>
public class EditRocket : MonoBehaviour
{
    /// <summary>
    /// 选择
    /// </summary>
    public ED_Void EveneBtnSelect;
    /// <summary>
    /// 物体图标
    /// </summary>
    private RectTransform ObjIcon;
    /// <summary>
    /// 编辑固定器
    /// </summary>
    private EditFixation Editor_Fixation;
    /// <summary>
    /// 编辑器列表
    /// </summary>
    private EditorLis sEditorLis;
    /// <summary>
    /// Starts true, but the setter does not run for this initial value, so nothing is shown or
    /// hidden until IsSelect is assigned.
    /// </summary>
    private bool isSelect = true;

    public bool IsSelect
    {
        get { return isSelect; }
        set
        {
            isSelect = value;
            // Dereferences sEditorLis and Editor_Fixation, so this only works after Awake has run
            // InitUI.
            sEditorLis.gameObject.SetActive(isSelect);
            Editor_Fixation.gameObject.SetActive(isSelect);
        }
    }

    #region 系统方法
    private void Awake()
    {
        InitUI();
    }
    /// <summary>
    /// 初始化UI
    /// </summary>
    private void InitUI()
    {
        // 获取组件
        ObjIcon = WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon");
        // 选择按钮
        WJUtils.FindComponent<RectTransform>(gameObject, "btn_select").gameObject.AddComponent<Button>().onClick.AddListener(OnClickSelect);
        // 编辑器固定容器
        Editor_Fixation = WJUtils.FindComponent<EditFixation>(gameObject, "Editor_Fixation");
        //拖动长度事件
        Editor_Fixation.Event_DragSize += OnChangeSize;

        // 加载编辑器列表界面
        sEditorLis = PanelManager.Create<EditorLis>
                             (
                                  "UI/Prefab/Edit/EditorLis",
                                  gameObject,
                                  obj =>
                                  {
                                      // 修改编辑器界面的编辑类型
                                      obj.EditorTypr = EditMapEditor.TagerType.Rocket;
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
        // Only x is zeroed and y is kept, e.g. (35, 120) becomes (0, 120); the handle is then
        // re-laid from the new position so it stays on the icon.
        ObjIcon.anchoredPosition = new Vector2(0, ObjIcon.anchoredPosition.y);
        // 调整渲染器的大小
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
    }

    /// <summary>
    /// 点击镜像
    /// </summary>
    private void OnClickMirroring()
    {
        // Negating x mirrors the icon across the vertical centre line, e.g. (35, 120) becomes
        // (-35, 120), and y is untouched.
        ObjIcon.anchoredPosition = new Vector2(ObjIcon.anchoredPosition.x * -1, ObjIcon.anchoredPosition.y);
        // 调整渲染器的大小
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
    }
    /// <summary>
    /// 改变角度01
    /// </summary>
    /// <param name="angles">角度</param>
    private void OnChangeAngles01(float angles)
    {
        // The raw angle is passed on rather than read back from localEulerAngles, which Unity
        // returns normalised to 0..360 (-30 reads back as 330).
        ObjIcon.localEulerAngles = new Vector3(0, 0, angles);
        // 调整渲染器的大小
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, angles);
    }
    /// <summary>
    /// 改变大小
    /// </summary>
    private void OnChangeSize(Vector2 p1, Vector2 p2, float p3)
    {
        // Only the position and angle from the handle are applied to the icon, and the angle is
        // then echoed into the panel's input.
        ObjIcon.anchoredPosition = p1;
        ObjIcon.localEulerAngles = new Vector3(0, 0, p3);
        //---更新坐标和角度
        sEditorLis.ChangeInput01(p3);
    }

    /// <summary>
    /// 点击选择
    /// </summary>
    private void OnClickSelect()
    {
        if (EveneBtnSelect != null)
        {
            // Raised only when something has subscribed, so an unset delegate does not throw.
            EveneBtnSelect();
        }
    }
    #endregion

    #region 对外接口

    public void LoadJson(JsonData Json_LineData)
    {
        // "pos" is stored as "x|y", e.g. "35|120" splits into {"35", "120"}; "pos" and "rotate"
        // must both be present and numeric, or the indexer or float.Parse fails.
        var arr = Json_LineData["pos"].ToString().Split('|');
        float angles = float.Parse(Json_LineData["rotate"].ToString());
        ObjIcon.anchoredPosition = new Vector2(float.Parse(arr[0]), float.Parse(arr[1]));
        ObjIcon.localEulerAngles = new Vector3(0, 0, angles);
        // 调整渲染器的大小
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
        // The panel receives the value read back from localEulerAngles, so a stored -30 appears as
        // 330.
        sEditorLis.ChangeInput01(ObjIcon.localEulerAngles.z);
    }

    public string ToJson()
    {
        // Produces only the key/value pairs with no surrounding braces, so the caller must wrap
        // them into an object. Every value is written as a string, e.g.
        // "name":"Edit_Rocket","pos":"35|120","rotate":"330", which matches LoadJson's ToString
        // and float.Parse. LoadJson does not read "name".
        string json = "\"name\":\"Edit_Rocket\",";    //名称
        json += "\"pos\":\"" + ObjIcon.anchoredPosition.x + "|" + ObjIcon.anchoredPosition.y + "\",";
        json += "\"rotate\":\"" + ObjIcon.localEulerAngles.z + "\"";
        return json;

    }
    #endregion
}
