/*
 * Edits a single sprite-based arc in the UI: its icon's position, size and rotation can be changed
 * through an EditFixation handle or through an EditorLis panel. The two stay in sync. Each change
 * from the panel or from a loaded file writes to the icon, then calls SetSizeStart so the handle
 * matches. A handle drag raises Event_DragSize, which writes to the icon and passes the angle back
 * to the panel input. ToJson and LoadJson keep the texture name, the position, the size and the Z
 * rotation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 轨迹属性
/// </summary>
public class EditTipsArc : MonoBehaviour
{
    /// <summary>
    /// 点击选择对象回调
    /// </summary>
    public ED_Void EveneBtnSelect;
    /// <summary>
    /// 是否是正在编辑
    /// </summary>
    public bool IsSelect
    {
        get { return isSelect; }
        set { isSelect = value;
            // While selected, the icon's button no longer reacts to clicks, and the handle editor
            // and the panel are shown.
            Btn_Icon_image.interactable = !isSelect;
            RectEditor.gameObject.SetActive(isSelect);
            Editor_Fixation.gameObject.SetActive(isSelect);
            sEditorLis.gameObject.SetActive(isSelect);
          
        }
    }


    /// <summary>
    /// LoadJson records the loaded texture name here. ToJson writes the sprite's name instead.
    /// </summary>
    string TextureName = "curvebig";

    bool isSelect = true;
    Image ObjIcon;
    RectTransform RectEditor;
    RectTransform TrackContent;
    RectTransform TrackModel;
    Button Btn_Icon_image;
    /// <summary>
    /// 编辑器
    /// </summary>
    EditFixation Editor_Fixation;

    EditorLis sEditorLis;
    void Awake()
    {
        ObjIcon = WJUtils.FindComponent<Image>(gameObject, "ObjIcon");
        // The icon gets a Button at runtime, so clicking it raises the EveneBtnSelect callback.
        Btn_Icon_image = ObjIcon.gameObject.AddComponent<Button>();
        Btn_Icon_image.onClick.AddListener(OnClickSelect);
        RectEditor = WJUtils.FindComponent<RectTransform>(gameObject, "Editor");
        TrackContent = WJUtils.FindComponent<RectTransform>(gameObject, "TrackContent");
        Editor_Fixation = WJUtils.FindComponent<EditFixation>(gameObject, "Editor_Fixation");
        // Handle drags report position, size and angle here, and OnChangeSize applies them to the
        // icon.
        Editor_Fixation.Event_DragSize += OnChangeSize;
        // Wires the panel's centre, mirror and angle actions to this object when the panel is
        // created.
        sEditorLis = PanelManager.Create<EditorLis>("UI/Prefab/Edit/EditorLis", gameObject, (panel) =>
        {
            panel.EditorTypr = EditMapEditor.TagerType.TipsArc;
            panel.ED_Centered += OnClickCentered;
            panel.ED_Mirroring += OnClickMirroring;
            panel.ED_ChangeRectObj_01 += OnChangeAngles01;

        });
       
    }
    /// <summary>
    /// 回调归位
    /// </summary>
    void OnClickCentered()
    {
        // Keeps y and resets x to 0, then resyncs the handle to the icon.
        ObjIcon.rectTransform.anchoredPosition = new Vector2(0, ObjIcon.rectTransform.anchoredPosition.y);
        Editor_Fixation.SetSizeStart(ObjIcon.rectTransform.anchoredPosition, ObjIcon.rectTransform.sizeDelta, ObjIcon.rectTransform.localEulerAngles.z);
    }
    /// <summary>
    /// 回调镜像切换
    /// </summary>
    void OnClickMirroring()
    {
        // Flips the icon across the vertical axis by negating x, so x=80 becomes -80. The rotation
        // is not changed.
        ObjIcon.rectTransform.anchoredPosition = new Vector2(ObjIcon.rectTransform.anchoredPosition.x * -1, ObjIcon.rectTransform.anchoredPosition.y);
        Editor_Fixation.SetSizeStart(ObjIcon.rectTransform.anchoredPosition, ObjIcon.rectTransform.sizeDelta, ObjIcon.rectTransform.localEulerAngles.z);
    }


    // Use this for initialization
    void Start()
    {
     
    }
    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="p"></param>
    public void ClickNewTexture(string p)
    {
        ObjIcon.sprite = Resources.Load<Sprite>("UI/Texture/Line/" + p);
    
        // SetNativeSize replaces any size set before it, so LoadJson loads the sprite first.
        ObjIcon.SetNativeSize();
        // Resyncs the handle with the icon's new native size.
        Editor_Fixation.SetSizeStart(ObjIcon.rectTransform.anchoredPosition, ObjIcon.rectTransform.sizeDelta, ObjIcon.rectTransform.localEulerAngles.z);
    }
    /// <summary>
    /// 回调修改大小角度
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <param name="p3"></param>
    void OnChangeSize(Vector2 p1, Vector2 p2, float p3)
    {
        ObjIcon.rectTransform.anchoredPosition = p1;
        ObjIcon.rectTransform.sizeDelta = p2;
        ObjIcon.rectTransform.localEulerAngles = new Vector3(0, 0, p3);
        // Keeps the panel's angle input equal to the angle set by the handle drag.
        sEditorLis.ChangeInput01(p3);
    }
    /// <summary>
    /// 设置角度
    /// </summary>
    /// <param name="angles"></param>
    void OnChangeAngles01(float angles)
    {
        ObjIcon.rectTransform.localEulerAngles = new Vector3(0, 0, angles);
        Editor_Fixation.SetSizeStart(ObjIcon.rectTransform.anchoredPosition, ObjIcon.rectTransform.sizeDelta, angles);
    }
  

    /// <summary>
    ///点击选取自身
    /// </summary>
    void OnClickSelect()
    {
        if (EveneBtnSelect != null)
        {
            EveneBtnSelect();
        }
    }

    /// <summary>
    /// 通过JsonObj加载
    /// </summary>
    /// <param name="Json_LineData"></param>
    public void LoadJson(LitJson.JsonData Json_LineData)
    {
        // Every key is read directly, so data that lacks any of these keys fails here.
        string texture = Json_LineData["texture"].ToString();
        string[] linepos_ = Json_LineData["linepos"].ToString().Split('|');
        string[] size = Json_LineData["size"].ToString().Split('|');
        float rotate = float.Parse(Json_LineData["rotate"].ToString());
        
        TextureName = texture;
        ClickNewTexture(texture);
        // Rotation, size and position are applied after the texture, so the sprite's native size
        // does not replace the saved size.
        ObjIcon.rectTransform.localEulerAngles = new Vector3(0, 0, rotate);
        ObjIcon.rectTransform.sizeDelta = new Vector2(float.Parse(size[0]), float.Parse(size[1]));
        ObjIcon.rectTransform.anchoredPosition = new Vector2(float.Parse(linepos_[0]), float.Parse(linepos_[1]));
        Editor_Fixation.SetSizeStart(ObjIcon.rectTransform.anchoredPosition, ObjIcon.rectTransform.sizeDelta, ObjIcon.rectTransform.localEulerAngles.z);
        // Passes the loaded angle to the panel input, because no handle drag happened to report
        // it.
        sEditorLis.ChangeInput01(rotate);
    }

    /// <summary>
    /// 转换为Json类型
    /// </summary>
    /// <returns></returns>
    public string ToJson()
    {
        // Writes JSON members with no outer braces. Position and size are "x|y" strings, and
        // rotate is written as a quoted string that LoadJson parses as a float.
        string Json_obj = "\"name\":\"Edit_TipsArc\",";

        Json_obj += "\"texture\":\"" + ObjIcon.sprite.name + "\",";
        Json_obj += "\"linepos\":\"" + ObjIcon.rectTransform.anchoredPosition.x + "|" + ObjIcon.rectTransform.anchoredPosition.y + "\",";
        Json_obj += "\"size\":\"" + ObjIcon.rectTransform.sizeDelta.x + "|" + ObjIcon.rectTransform.sizeDelta.y + "\",";
        Json_obj += "\"rotate\":\"" + ObjIcon.rectTransform.localEulerAngles.z + "\"";
        return Json_obj;
    }
}
