/*
 * Lets an editor place one antigravity area by its position, size and z rotation, and saves or
 * restores those values as text. Changes flow both ways. The panel's centre, mirror and angle
 * controls edit ObjIcon and then call Editor_Fixation.SetSizeStart so the drag handles follow.
 * Drags reported through Editor_Fixation's Event_DragSize are copied onto ObjIcon and echoed into
 * the panel's angle field. Awake must run before IsSelect, LoadJson or ToJson, because it looks up
 * the components they use.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class EditAntigravity : MonoBehaviour {
    public ED_Void EveneBtnSelect;
    private RectTransform ObjIcon;
    private BoxCollider2D sBoxCollider2D;
    private LineRenderer Line_Track;
    private EditFixation Editor_Fixation;
    private EditorLis sEditorLis;
    private bool isSelect = true;
    /// <summary>
    /// Shows or hides the drag handles and the settings panel together; the true default is only
    /// the stored flag, and nothing is shown or hidden until the setter runs.
    /// </summary>
    public bool IsSelect { set { isSelect = value; Editor_Fixation.gameObject.SetActive(isSelect); sEditorLis.gameObject.SetActive(isSelect); } get => isSelect; }

    private void Awake() {
        InitUI();
    }
    // UI数据化
    private void InitUI() {
        ObjIcon = WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon");
        sBoxCollider2D = WJUtils.FindComponent<BoxCollider2D>(gameObject, "ObjIcon");
        Line_Track = WJUtils.FindComponent<LineRenderer>(gameObject, "Line_Track");
        // The click handler is attached by adding a Button component here at runtime, and clicks
        // are forwarded to EveneBtnSelect.
        WJUtils.FindComponent<RectTransform>(gameObject, "btn_select").gameObject.AddComponent<Button>().onClick.AddListener(OnClickSelect);
        Editor_Fixation = WJUtils.FindComponent<EditFixation>(gameObject, "Editor_Fixation");
        Editor_Fixation.Event_DragSize += OnChangeSize;
        // The callback tags the panel with the Antigravity type and routes its centre, mirror and
        // angle events back to this object.
        sEditorLis = PanelManager.Create<EditorLis>("UI/Prefab/Edit/EditorLis", gameObject, (panel) => {
            panel.EditorTypr = EditMapEditor.TagerType.Antigravity;
            panel.ED_Centered += OnClickCentered;
            panel.ED_Mirroring += OnClickMirroring;
            panel.ED_ChangeRectObj_01 += OnChangeAngles01;
        });
    }

    // 居中
    private void OnClickCentered() {
        // Only x is zeroed, so the icon centres horizontally and keeps its height, e.g. (150, 80)
        // becomes (0, 80).
        ObjIcon.anchoredPosition = new Vector2(0, ObjIcon.anchoredPosition.y);
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
    }

    // 镜像
    private void OnClickMirroring() {
        // Negating x mirrors the icon across the vertical centre line, so (150, 80) becomes (-150,
        // 80), while size and angle stay unchanged.
        ObjIcon.anchoredPosition = new Vector2(ObjIcon.anchoredPosition.x * -1, ObjIcon.anchoredPosition.y);
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
    }

    private void OnChangeAngles01(float angles) {
        ObjIcon.localEulerAngles = new Vector3(0, 0, angles);
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, angles);
    }

    // 改变大小
    private void OnChangeSize(Vector2 p1, Vector2 p2, float p3) {
        // Receives position, size and z angle from the drag event; only the panel's angle field
        // needs refreshing afterwards.
        ObjIcon.anchoredPosition = p1;
        ObjIcon.sizeDelta = p2;
        ObjIcon.localEulerAngles = new Vector3(0, 0, p3);
        sEditorLis.ChangeInput01(p3);
    }

    // 点击选择
    private void OnClickSelect() {
        if (EveneBtnSelect != null) EveneBtnSelect();
    }

    public void LoadJson(JsonData Json_LineData) {
        // size and pos are stored as "x|y" strings, e.g. "120|40" gives sizeDelta (120, 40); a
        // value without '|' yields one element and indexing [1] throws.
        string[] size = Json_LineData["size"].ToString().Split('|');
        string[] pos = Json_LineData["pos"].ToString().Split('|');
        float rotate = float.Parse(Json_LineData["rotate"].ToString());
        ObjIcon.anchoredPosition = new Vector2(float.Parse(pos[0]), float.Parse(pos[1]));
        ObjIcon.sizeDelta = new Vector2(float.Parse(size[0]), float.Parse(size[1]));
        ObjIcon.localEulerAngles = new Vector3(0, 0, rotate);
        // Reading z back after assignment gives Unity's normalised angle, so -30 in the data
        // reaches the handles and the panel as 330.
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
        sEditorLis.ChangeInput01(ObjIcon.localEulerAngles.z);
    }

    public string ToJson() {
        // Returns only comma-separated key/value pairs with no enclosing braces, with numbers
        // written as strings in the "x|y" form that LoadJson reads.
        string str = "\"name\":\"Edit_Antigravity\",";
        str += "\"size\":\"" + ObjIcon.sizeDelta.x + "|" + ObjIcon.sizeDelta.y + "\",";
        str += "\"pos\":\"" + ObjIcon.anchoredPosition.x + "|" + ObjIcon.anchoredPosition.y + "\",";
        str += "\"rotate\":\"" + ObjIcon.localEulerAngles.z + "\"";
        return str;
    }
}
