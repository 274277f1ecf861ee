/*
 * Edits an air fan. One EditFixation handle moves and rotates the icon, a second resizes the area,
 * and an EditorLis panel offers centring, mirroring and an angle input. Each change is pushed to
 * the other side through SetSizeStart or ChangeInput01, so the handle, the panel and the icon
 * agree. LoadJson and ToJson use the same three fields: area and pos as "x|y" strings and rotate
 * as a number string.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 生成空气炮
/// </summary>
public class EditAirFan : MonoBehaviour
{
    public ED_Void EveneBtnSelect;

    private RectTransform ObjIcon;  // 一级
    private RectTransform ObjArea;  // 二级

    private LineRenderer Line_Track;    // 轨迹

    private EditFixation Editor_Fixation;
    private EditFixation Editor_Fixation_01;
    private BoxCollider2D sBoxCollider2D;

    EditorLis sEditorLis;

    /// <summary>
    /// Starts true. The setter uses objects found in InitUI, so it can only run after Awake.
    /// </summary>
    private bool isSelect = true;
    public bool IsSelect
    {
        get { return isSelect; }
        set
        {
            isSelect = value;
            // Deselecting hides the area, the panel and both handles together.
            ObjArea.gameObject.SetActive(isSelect);

            sEditorLis.gameObject.SetActive(isSelect);
            Editor_Fixation_01.gameObject.SetActive(isSelect);
            Editor_Fixation.gameObject.SetActive(isSelect);
        }
    }

    private void Awake()
    {
        InitUI();
    }
    private void InitUI()
    {
        ObjIcon = WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon");
        ObjArea = WJUtils.FindComponent<RectTransform>(gameObject, "area");

        var BtnSelect = WJUtils.FindComponent<RectTransform>(gameObject, "btn_select");
        BtnSelect.gameObject.AddComponent<Button>().onClick.AddListener(OnClickSelect);

        Editor_Fixation = WJUtils.FindComponent<EditFixation>(gameObject, "Editor_Fixation");
        Editor_Fixation.Event_DragSize += OnChangeSize;

        Editor_Fixation_01 = WJUtils.FindComponent<EditFixation>(gameObject, "Editor_Fixation_01");
        Editor_Fixation_01.Event_DragSize += OnChangeSize_01;

        // The delegate sets the panel type and subscribes the centring, mirroring and angle
        // handlers.
        sEditorLis = PanelManager.Create<EditorLis>(
            "UI/Prefab/Edit/EditorLis",
            gameObject,

            delegate (EditorLis panel)
            {
                panel.EditorTypr = EditMapEditor.TagerType.AirFan;
                panel.ED_Centered += OnClickCentered;
                panel.ED_Mirroring += OnClickMirroring;
                panel.ED_ChangeRectObj_01 += OnChangeAngles01;
            },

            PanelManager.CloseType.None,
            0.3f,
            Ease.InOutSine,
            null,
            0f
        );
    }

    private void OnClickCentered()
    {
        // Only x is reset, so the icon keeps its height; the handle is then synced to the new
        // spot.
        ObjIcon.anchoredPosition = new Vector2(0, ObjIcon.anchoredPosition.y);
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
    }
    private void OnClickMirroring()
    {
        // Mirroring negates x around the anchor; for example, -120 becomes 120.
        ObjIcon.anchoredPosition = new Vector2(ObjIcon.anchoredPosition.x * -1, ObjIcon.anchoredPosition.y);
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
    }
    private void OnChangeAngles01(float angles)
    {
        ObjIcon.localEulerAngles = new Vector3(0, 0, angles);
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, angles);
    }

    private void OnChangeSize(Vector2 p1, Vector2 p2, float p3)
    {
        ObjIcon.anchoredPosition = p1;
        ObjIcon.localEulerAngles = new Vector3(0, 0, p3);

        // Rotating with the handle also updates the panel's angle input.
        sEditorLis.ChangeInput01(p3);
    }
    private void OnChangeSize_01(Vector2 p1, Vector2 p2, float p3)
    {
        // Only the size from the second handle is used; its position and angle are ignored.
        ObjArea.sizeDelta = p2;
    }

    private void OnClickSelect()
    {
        if (EveneBtnSelect != null)
        {
            EveneBtnSelect();
        }
    }

    public void LoadJson(JsonData Json_LineData)
    {
        // Area and pos are "x|y" strings; a non-numeric part makes float.Parse throw.
        var area = Json_LineData["area"].ToString().Split('|');
        var pos = Json_LineData["pos"].ToString().Split('|');
        var rotate = float.Parse(Json_LineData["rotate"].ToString());

        ObjArea.sizeDelta = new Vector2(float.Parse(area[0]), float.Parse(area[1]));
        ObjIcon.anchoredPosition = new Vector2(float.Parse(pos[0]), float.Parse(pos[1]));

        ObjIcon.localEulerAngles = new Vector3(0, 0, rotate);


        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
        sEditorLis.ChangeInput01(ObjIcon.localEulerAngles.z);

        // The area handle is synced with angle 0, as the area is never rotated here.
        Editor_Fixation_01.SetSizeStart(ObjArea.anchoredPosition, ObjArea.sizeDelta, 0);
    }
    public string ToJson()
    {
        // Returns the key-value pairs without surrounding braces, leaving those to the caller.
        string json = "\"name\":\"Edit_AirFan\",";
        json += "\"area\":\"" + ObjArea.sizeDelta.x + "|" + ObjArea.sizeDelta.y + "\",";
        json += "\"pos\":\"" + ObjIcon.anchoredPosition.x + "|" + ObjIcon.anchoredPosition.y + "\",";
        // Floats are written with their default ToString, which is what float.Parse in LoadJson
        // reads back.
        json += "\"rotate\":\"" + ObjIcon.localEulerAngles.z + "\"";

        return json;
    }
}
