/*
 * Lets an editor place one conveyor rectangle and set its friction, which also drives the scroll
 * speed of ObjIcon's RawImageMove. The panel's controls edit ObjIcon and then call
 * Editor_Fixation.SetSizeStart so the drag handles follow. Drags from Editor_Fixation are copied
 * back onto ObjIcon and echoed into the panel's angle field. Friction is the one value kept
 * outside the RectTransform; it is updated through OnChangeAngles02 and saved alongside size,
 * position and rotation.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class EditConveyor : MonoBehaviour {
    // 选中
    public ED_Void EveneBtnSelect;
    private RectTransform ObjIcon;
    private EditFixation Editor_Fixation;
    private RawImageMove sRawImageMove;
    private EditorLis sEditorLis;
    private bool isSelect = true;
    /// <summary>
    /// Shows or hides the settings panel and the drag handles together; nothing changes visibly
    /// until the setter is actually called.
    /// </summary>
    public bool IsSelect { set { isSelect = value; sEditorLis.gameObject.SetActive(isSelect); Editor_Fixation.gameObject.SetActive(isSelect); } get => isSelect; }
    /// <summary>
    /// Starts at 1, giving a VerticalSpeed of 2 until the panel or LoadJson changes it.
    /// </summary>
    private float Friction = 1;

    private void Awake() {
        InitUI();
    }
    // UI数据化
    private void InitUI() {
        ObjIcon = WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon");
        // GetComponent searches only ObjIcon's own object, so the RawImageMove must sit on that
        // object.
        sRawImageMove = ObjIcon.gameObject.GetComponent<RawImageMove>();
        sRawImageMove.VerticalSpeed = 2 * Friction;
        WJUtils.FindComponent<RectTransform>(gameObject, "btn_select").gameObject.AddComponent<Button>().onClick.AddListener(OnClickSelect);
        Editor_Fixation = WJUtils.FindComponent<EditFixation>(gameObject, "Editor_Fixation");
        Editor_Fixation.Event_DragSize += OnChangeSize;
        sEditorLis = PanelManager.Create<EditorLis>("UI/Prefab/Edit/EditorLis", gameObject, (panel) => {
            panel.EditorTypr = EditMapEditor.TagerType.Conveyor;
            panel.ED_Centered += OnClickCentered;
            panel.ED_Mirroring += OnClickMirroring;
            panel.ED_ChangeRectObj_01 += OnChangeAngles01;
            panel.ED_ChangeRectObj_02 += OnChangeAngles02;
            // Seeds the panel's second field with the current Friction, which is 1 on a fresh
            // object.
            panel.ChangeInput02(Friction);
        });
    }

    // 居中
    private void OnClickCentered() {
        ObjIcon.anchoredPosition = new Vector2(0, ObjIcon.anchoredPosition.y);
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
    }

    // 镜像
    private void OnClickMirroring() {
        ObjIcon.anchoredPosition = new Vector2(ObjIcon.anchoredPosition.x * -1, ObjIcon.anchoredPosition.y);
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
    }

    private void OnChangeAngles01(float angles) {
        ObjIcon.localEulerAngles = new Vector3(0, 0, angles);
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, angles);
    }

    /// <summary>
    /// This handler receives the friction value from the panel's second field. Speed is always
    /// twice the friction, e.g. 1.5 gives a VerticalSpeed of 3, and the value is written back into
    /// the panel field.
    /// </summary>
    private void OnChangeAngles02(float speed) {
        Friction = speed;
        sRawImageMove.VerticalSpeed = 2 * Friction;
        sEditorLis.ChangeInput02(Friction);
    }

    // 改变大小
    private void OnChangeSize(Vector2 p1, Vector2 p2, float p3) {
        // Receives size, position and z angle from the drag event, then refreshes only the panel's
        // angle field.
        ObjIcon.sizeDelta = p2;
        ObjIcon.anchoredPosition = p1;
        ObjIcon.localEulerAngles = new Vector3(0, 0, p3);
        sEditorLis.ChangeInput01(p3);
    }

    // 点击选择
    private void OnClickSelect() {
        if (EveneBtnSelect != null) EveneBtnSelect();
    }

    public void LoadJson(JsonData Json_LineData) {
        // size and pos are "x|y" strings split on '|', e.g. "200|30" becomes (200, 30); a value
        // without '|' makes indexing [1] throw.
        string[] size = Json_LineData["size"].ToString().Split('|');
        string[] pos = Json_LineData["pos"].ToString().Split('|');
        float rotate = float.Parse(Json_LineData["rotate"].ToString());
        float speed = float.Parse(Json_LineData["friction"].ToString());
        // Applying friction first sets Friction, the scroll speed and the panel's second field in
        // one step.
        OnChangeAngles02(speed);
        ObjIcon.sizeDelta = new Vector2(float.Parse(size[0]), float.Parse(size[1]));
        ObjIcon.anchoredPosition = new Vector2(float.Parse(pos[0]), float.Parse(pos[1]));
        ObjIcon.localEulerAngles = new Vector3(0, 0, rotate);
        // The angle is read back after assignment, so it arrives in Unity's normalised form, e.g.
        // -90 in the data becomes 270 in the handles and the panel.
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
        sEditorLis.ChangeInput01(ObjIcon.localEulerAngles.z);
        sEditorLis.ChangeInput02(Friction);
    }

    public string ToJson() {
        // friction is written first here; LoadJson looks keys up by name, so their order does not
        // matter.
        string str = "\"name\":\"Edit_Conveyor\",";
        str += "\"friction\":\"" + Friction + "\",";
        str += "\"size\":\"" + ObjIcon.sizeDelta.x + "|" + ObjIcon.sizeDelta.y + "\",";
        str += "\"pos\":\"" + ObjIcon.anchoredPosition.x + "|" + ObjIcon.anchoredPosition.y + "\",";
        str += "\"rotate\":\"" + ObjIcon.localEulerAngles.z + "\"";
        return str;
    }
}
