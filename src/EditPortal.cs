/*
 * Edits a portal made of two linked icons, Portal_01 and Portal_02, which share one texture and
 * one EditorLis options panel. Clicking either icon records it in selectPortal and raises
 * EveneBtnSelect. Centring and mirroring then act only on that icon, while each of the two angle
 * fields always drives its own icon. Each icon has its own EditFixation handle, and IsSelect shows
 * only the handle of the selected icon. Panel changes are pushed into the matching handle with a
 * fixed 100×100 size, handle drags update the icon and echo the angle into the panel, and LoadJson
 * and ToJson carry both positions, both rotations and the texture name.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class EditPortal : MonoBehaviour
{
    public ED_Void EveneBtnSelect;
    /// <summary>
    /// Holds the name last passed to ChangeTexture; ToJson writes it, so an empty string is saved
    /// until a texture is set or loaded.
    /// </summary>
    private string SpriteName = string.Empty;
    private RawImage sp_Portal_01;
    private RawImage sp_Portal_02;
    private RectTransform Portal_01;
    private RectTransform Portal_02;
    private EditFixation Editor_Fixation_01;
    private EditFixation Editor_Fixation_02;
    private EditorLis sEditorLis;

    /// <summary>
    /// Only 1 and 2 are ever assigned; this value picks the icon that centring, mirroring and
    /// handle visibility act on.
    /// </summary>
    private int selectPortal = 1;

    private bool isSelect = true;
    /// <summary>
    /// Setting false hides the panel and both handles; setting true shows the panel and exactly one
    /// handle, picked by selectPortal at that moment.
    /// </summary>
    public bool IsSelect
    {
        get { return isSelect; }
        set
        {
            isSelect = value;
            sEditorLis.gameObject.SetActive(isSelect);
            if (isSelect)
            {
                if (selectPortal == 1)
                {
                    Editor_Fixation_01.gameObject.SetActive(true);
                    Editor_Fixation_02.gameObject.SetActive(false);
                }
                else if (selectPortal == 2)
                {
                    Editor_Fixation_01.gameObject.SetActive(false);
                    Editor_Fixation_02.gameObject.SetActive(true);
                }
            }
            else
            {
                Editor_Fixation_01.gameObject.SetActive(false);
                Editor_Fixation_02.gameObject.SetActive(false);
            }
        }
    }
    void Awake()
    {
        sp_Portal_01 = WJUtils.FindComponent<RawImage>(gameObject, "sp_p_01");
        sp_Portal_02 = WJUtils.FindComponent<RawImage>(gameObject, "sp_p_02");
        Portal_01 = WJUtils.FindComponent<RectTransform>(gameObject, "Portal_01");
        Portal_02 = WJUtils.FindComponent<RectTransform>(gameObject, "Portal_02");
        Portal_01.gameObject.AddComponent<Button>().onClick.AddListener(OnClickSelect01);
        Portal_02.gameObject.AddComponent<Button>().onClick.AddListener(OnClickSelect02);

        Editor_Fixation_01 = WJUtils.FindComponent<EditFixation>(gameObject, "Editor_Fixation_01");
        Editor_Fixation_01.Event_DragSize += OnChangeSize01;
        Editor_Fixation_02 = WJUtils.FindComponent<EditFixation>(gameObject, "Editor_Fixation_02");
        Editor_Fixation_02.Event_DragSize += OnChangeSize02;

        // Both angle events are wired because the panel shows two angle fields for the Portal
        // kind.
        sEditorLis = PanelManager.Create<EditorLis>("UI/Prefab/Edit/EditorLis", gameObject, (panel) =>
        {
            panel.EditorTypr = EditMapEditor.TagerType.Portal;
            panel.ED_Centered += OnClickCentered;
            panel.ED_Mirroring += OnClickMirroring;
            panel.ED_ChangeRectObj_01 += OnChangeAngles01;//角度
            panel.ED_ChangeRectObj_02 += OnChangeAngles02;//角度
        }, PanelManager.CloseType.None, 0.3f);
    }

    private void OnClickCentered()
    {
        if (selectPortal == 1)
        {
            Portal_01.anchoredPosition = new Vector2(0, Portal_01.anchoredPosition.y);
            // The handle is always reset with a 100×100 size, whatever the icon's own sizeDelta.
            Editor_Fixation_01.SetSizeStart(Portal_01.anchoredPosition, new Vector2(100, 100), Portal_01.localEulerAngles.z);
        }
        else if (selectPortal == 2)
        {
            Portal_02.anchoredPosition = new Vector2(0, Portal_02.anchoredPosition.y);
            Editor_Fixation_02.SetSizeStart(Portal_02.anchoredPosition, new Vector2(100, 100), Portal_02.localEulerAngles.z);
        }
    }
    private void OnClickMirroring()
    {
        if (selectPortal == 1)
        {
            // Only x changes sign, for example (80, 200) becomes (-80, 200); the other icon stays
            // where it is.
            Portal_01.anchoredPosition = new Vector2(Portal_01.anchoredPosition.x * -1, Portal_01.anchoredPosition.y);
            Editor_Fixation_01.SetSizeStart(Portal_01.anchoredPosition, new Vector2(100, 100), Portal_01.localEulerAngles.z);
        }
        else if (selectPortal == 2)
        {
            Portal_02.anchoredPosition = new Vector2(Portal_02.anchoredPosition.x * -1, Portal_02.anchoredPosition.y);
            Editor_Fixation_02.SetSizeStart(Portal_02.anchoredPosition, new Vector2(100, 100), Portal_02.localEulerAngles.z);
        }
    }
    private void OnChangeAngles01(float angles)
    {
        Portal_01.localEulerAngles = new Vector3(0, 0, angles);
        Editor_Fixation_01.SetSizeStart(Portal_01.anchoredPosition, new Vector2(100, 100), angles);
    }
    private void OnChangeAngles02(float angles)
    {
        Portal_02.localEulerAngles = new Vector3(0, 0, angles);
        Editor_Fixation_02.SetSizeStart(Portal_02.anchoredPosition, new Vector2(100, 100), Portal_02.localEulerAngles.z);
    }

    /// <summary>
    /// The dragged size p2 is not applied to the icon. The angle goes into the panel's placeholder
    /// rather than the field text, so no change event comes back from the panel.
    /// </summary>
    private void OnChangeSize01(Vector2 p1, Vector2 p2, float p3)
    {
        Portal_01.anchoredPosition = p1;
        Portal_01.localEulerAngles = new Vector3(0, 0, p3);
        sEditorLis.ChangeInput01(p3);
    }

    private void OnChangeSize02(Vector2 p1, Vector2 p2, float p3)
    {
        Portal_02.anchoredPosition = p1;
        Portal_02.localEulerAngles = new Vector3(0, 0, p3);
        sEditorLis.ChangeInput02(p3);
    }

    // Use this for initialization
    void Start()
    {
    }
    private void OnClickSelect01()
    {
        // Set before the event is raised so that a listener which assigns IsSelect shows this
        // icon's handle.
        selectPortal = 1;
        if (EveneBtnSelect != null)
        {
            EveneBtnSelect();
        }
    }
    private void OnClickSelect02()
    {
        selectPortal = 2;
        if (EveneBtnSelect != null)
        {
            EveneBtnSelect();
        }
    }
    /// <summary>
    /// Both icons always show the same texture, which is why the saved record holds a single name.
    /// </summary>
    public void ChangeTexture(string texture_name)
    {
        SpriteName = texture_name;
        sp_Portal_01.texture = UGUITexture.Getexture(texture_name);
        sp_Portal_02.texture = UGUITexture.Getexture(texture_name);
    }
    /// <summary>
    /// All keys and both angles are read before anything changes. Positions are parsed while they
    /// are assigned, so a bad linepos02 throws after Portal_01 has already moved.
    /// </summary>
    public void LoadJson(JsonData Json_LineData)
    {
        string Sprite_Name = Json_LineData["texture"].ToString();
        string[] pos_01 = Json_LineData["linepos01"].ToString().Split('|');
        string[] pos_02 = Json_LineData["linepos02"].ToString().Split('|');
        float Angles_01 = float.Parse(Json_LineData["rotate01"].ToString());
        float Angles_02 = float.Parse(Json_LineData["rotate02"].ToString());

        ChangeTexture(Sprite_Name);

        Portal_01.anchoredPosition = new Vector2(float.Parse(pos_01[0]), float.Parse(pos_01[1]));
        Portal_02.anchoredPosition = new Vector2(float.Parse(pos_02[0]), float.Parse(pos_02[1]));

        Portal_01.localEulerAngles = new Vector3(0, 0, Angles_01);
        Portal_02.localEulerAngles = new Vector3(0, 0, Angles_02);

        // Handles and panel placeholders are updated after the icons so that all three show the
        // loaded state.
        Editor_Fixation_01.SetSizeStart(Portal_01.anchoredPosition, new Vector2(100, 100), Portal_01.localEulerAngles.z);
        Editor_Fixation_02.SetSizeStart(Portal_02.anchoredPosition, new Vector2(100, 100), Portal_02.localEulerAngles.z);
        sEditorLis.ChangeInput01(Portal_01.localEulerAngles.z);
        sEditorLis.ChangeInput02(Portal_02.localEulerAngles.z);
    }
    public string ToJson()
    {
        // Members only, without braces, using the same keys LoadJson reads; positions are written
        // as "x|y", for example "linepos01":"0|120".
        string str = "\"name\":\"Edit_Portal\",";
        str += "\"texture\":\"" + SpriteName + "\",";
        str += "\"linepos01\":\"" + Portal_01.anchoredPosition.x + "|" + Portal_01.anchoredPosition.y + "\",";
        str += "\"linepos02\":\"" + Portal_02.anchoredPosition.x + "|" + Portal_02.anchoredPosition.y + "\",";
        str += "\"rotate01\":\"" + Portal_01.localEulerAngles.z + "\",";
        str += "\"rotate02\":\"" + Portal_02.localEulerAngles.z + "\"";
        return str;
    }
}
