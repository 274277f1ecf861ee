/*
 * Edits one placed map piece shown as a single icon. An EditFixation handle drags, resizes and
 * rotates the icon, and an EditorLis options panel, created in InitUI, centres it, mirrors it or
 * sets its angle. Each change made through the panel is pushed back into the handle with
 * SetSizeStart so the two stay aligned, while handle drags write straight into the icon. LoadJson
 * restores position and rotation from a record, and ToJson writes them back as JSON members
 * without enclosing braces. Kind and JsonName are the only virtual members.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

class EditPig : MonoBehaviour
{
    /// <summary>
    /// Raised with no arguments when the btn_select child is clicked; while it is null, clicks do
    /// nothing.
    /// </summary>
    public ED_Void EveneBtnSelect;
    protected EditFixation Editor_Fixation;
    protected RectTransform ObjIcon;
    protected EditorLis sEditorLis;

    private bool isSelect = true;
    /// <summary>
    /// Setting it shows or hides the drag handle and the options panel together; the initial true
    /// reaches them only once the property is assigned.
    /// </summary>
    public bool IsSelect
    {
        get { return isSelect; }
        set
        {
            isSelect = value;
            Editor_Fixation.gameObject.SetActive(isSelect);
            sEditorLis.gameObject.SetActive(isSelect);
        }
    }
    /// <summary>
    /// The options panel's kind and the name ToJson writes; the fixed block and the coin pile,
    /// which are built the same way, give their own.
    /// </summary>
    protected virtual EditMapEditor.TagerType Kind { get { return EditMapEditor.TagerType.Pig; } }
    protected virtual string JsonName { get { return "Edit_Pig"; } }
    void Awake()
    {
        // Runs before any LoadJson call, which needs ObjIcon and Editor_Fixation to be resolved.
        InitUI();
    }
    protected void InitUI()
    {
        ObjIcon = WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon");
        Editor_Fixation = WJUtils.FindComponent<EditFixation>(gameObject, "Editor_Fixation");
        Editor_Fixation.Event_DragSize += OnChangeSize;
        WJUtils.FindComponent<RectTransform>(gameObject, "btn_select").gameObject.AddComponent<Button>().onClick.AddListener(OnClickSelect);

        // The kind must be set in this callback because EditorLis reads EditorTypr in SuperOnStart
        // to decide which controls to show.
        sEditorLis = PanelManager.Create<EditorLis>("UI/Prefab/Edit/EditorLis", gameObject, (panel) =>
        {
            panel.EditorTypr = Kind;
            panel.ED_Centered += OnClickCentered;
            panel.ED_Mirroring += OnClickMirroring;
            panel.ED_ChangeRectObj_01 += OnChangeAngles01;//角度
        }, PanelManager.CloseType.None, 0.3f);
    }
    private void OnClickCentered()
    {
        // Keeps y and zeros x, so (120, 40) becomes (0, 40); the handle is then reset so it sits
        // on the moved icon.
        ObjIcon.anchoredPosition = new Vector2(0, ObjIcon.anchoredPosition.y);

        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);

      
    }
    private void OnClickMirroring()
    {
        // Reflects across the vertical centre line, so (120, 40) becomes (-120, 40); calling it
        // twice returns the original position.
        ObjIcon.anchoredPosition = new Vector2(ObjIcon.anchoredPosition.x * -1, ObjIcon.anchoredPosition.y);

        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
    }
    private void OnChangeAngles01(float angles)
    {
        ObjIcon.localEulerAngles = new Vector3(0, 0, angles);
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, angles);
    }

    /// <summary>
    /// Listener for handle drags, which carry position, size and z rotation; it writes them into
    /// the icon without calling SetSizeStart, since the values come from the handle.
    /// </summary>
    private void OnChangeSize(Vector2 p1, Vector2 p2, float p3)
    {
        ObjIcon.anchoredPosition = p1;
        ObjIcon.sizeDelta = p2;
        ObjIcon.localEulerAngles = new Vector3(0, 0, p3);
    }

    private void OnClickSelect()
    {
        if (EveneBtnSelect != null)
        {
            EveneBtnSelect();
        }
    }
    /// <summary>
    /// Expects "pos" as "x|y" and "rotate" as a number string, the format ToJson writes;
    /// float.Parse throws on other text, and a pos with no '|' throws when the second element is
    /// read. Size is not stored, so the icon keeps its prefab sizeDelta.
    /// </summary>
    public void LoadJson(JsonData Json_LineData)
    {
        string[] pos_01 = Json_LineData["pos"].ToString().Split('|');
        float Angles = float.Parse(Json_LineData["rotate"].ToString());

        ObjIcon.anchoredPosition = new Vector2(float.Parse(pos_01[0]), float.Parse(pos_01[1]));
        ObjIcon.localEulerAngles = new Vector3(0, 0, Angles);

        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
    }
    public string ToJson()
    {
        // Produces members only, such as "name":"Edit_Pig","pos":"12.5|-30","rotate":"90", so the
        // caller must wrap the result in braces. Both this and float.Parse use the current
        // culture's number format.
        string str = "\"name\":\"" + JsonName + "\",";
        str += "\"pos\":\"" + ObjIcon.anchoredPosition.x + "|" + ObjIcon.anchoredPosition.y + "\",";
        str += "\"rotate\":\"" + ObjIcon.localEulerAngles.z + "\"";
        return str;
    }
}
