/*
 * Edits one Spine animation piece: a draggable handle positions a spawned animation instance, a
 * separate target marker is moved and rotated through EditFixation, and a scrolling list of
 * SpineTemplate entries picks which animation to spawn. Picking a list entry and ending an edit of
 * the name field both go through OnChangeSpineName, which replaces the instance and hides the
 * prefab picker. LoadJson restores the path, the positions and the target angle, and ToJson writes
 * them back; both read the spawned instance, so one must exist.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditSpine : MonoBehaviour
{
    public ED_Void EveneBtnSelect;

    private bool isSelect = true;
    private string SpinePath = string.Empty;

    /// <summary>
    /// List rows keyed by model index, so UpdateItemInfo can rebind a reused row to different data.
    /// </summary>
    private Dictionary<int, EditListItem> mDic_SpineItem = new Dictionary<int, EditListItem>();
    List<SpineTemplate> lis_SpineTemplate = new List<SpineTemplate>();

    private Button Btn_Drag_Spine;
    private UGUIDrag Drag_Drag_Spine;
    private EditFixation Target_Fixation;
    private EditorLis sEditorLis;
   
    private RectTransform Editor_Prefab;
    private RectTransform Sp_target;
    private RectTransform Drag_Spine;
    private InputField Input_SpineName;
    private GameObject Level_Spine;
    private RectTransform TrackModel;
    private ListScrollRect mListView;

    /// <summary>
    /// Deselecting hides the fixation handles and the panel and dims the drag handle to almost
    /// transparent instead of hiding it.
    /// </summary>
    public bool IsSelect
    {
        get
        {
            return isSelect;
        }
        set
        {
            isSelect = value;
            Target_Fixation.gameObject.SetActive(isSelect);
            sEditorLis.gameObject.SetActive(isSelect);
            if (isSelect)
                Drag_Spine.GetComponent<Image>().color = new Color(0, 0, 0, 0.5f);
            else
                Drag_Spine.GetComponent<Image>().color = new Color(0, 0, 0, 0.01f);
        }
    }

    void Awake()
    {
        Sp_target = WJUtils.FindComponent<RectTransform>(gameObject, "sp_target");
        Drag_Spine = WJUtils.FindComponent<RectTransform>(gameObject, "Drag_Spine");
        Btn_Drag_Spine = WJUtils.FindComponent<Button>(gameObject, "Drag_Spine");
        Drag_Drag_Spine = WJUtils.FindComponent<UGUIDrag>(gameObject, "Drag_Spine");
        Drag_Drag_Spine.Event_Draging += DragSpine;

        // The handle and the target marker both raise the select event.
        Btn_Drag_Spine.onClick.AddListener(OnClickSelect);
        WJUtils.FindComponent<Button>(gameObject, "sp_target").onClick.AddListener(OnClickSelect);

        Editor_Prefab = WJUtils.FindComponent<RectTransform>(gameObject, "Editor_Prefab");
        Input_SpineName = WJUtils.FindComponent<InputField>(gameObject, "SpineName");
        Input_SpineName.onEndEdit.AddListener(OnChangeSpineName);

        Target_Fixation = WJUtils.FindComponent<EditFixation>(gameObject, "Target_Fixation");
        Target_Fixation.Event_DragSize += TargetDragSize;

        TrackModel= WJUtils.FindComponent<RectTransform>(gameObject, "TrackModel");



        // The template list must be filled before the list view is sized from its count.
        lis_SpineTemplate = SpineTemplate.Lis();
        mListView = WJUtils.FindComponent<ListScrollRect>(gameObject, "TrackContent");
        mListView.ED_UpdateItem += UpdateItemInfo;
        mListView.ListViewTranCount(lis_SpineTemplate.Count, InstantiateItem);


        sEditorLis = PanelManager.Create<EditorLis>("UI/Prefab/Edit/EditorLis", gameObject, (panel) => {
            panel.EditorTypr = EditMapEditor.TagerType.Spine;
            panel.ED_Centered += OnClickCentered;
            panel.ED_Mirroring += OnClickMirroring;
        });
    }

    private void Start()
    {
        mListView.UpdateShow();
    }
    /// <summary>
    /// An out-of-range dataIndex is caught and leaves the template null, so the row is still
    /// created. A repeated modelIndex makes Dictionary.Add throw.
    /// </summary>
    Transform InstantiateItem(int modelIndex, int dataIndex)
    {
        SpineTemplate mSpineTemplate = null;
        try
        {
            mSpineTemplate = lis_SpineTemplate[dataIndex];
        }
        catch (System.Exception)
        {
        }
        RectTransform RayTr = Instantiate(TrackModel, mListView.transform);
        RayTr.gameObject.SetActive(true);

        EditListItem item = EditListItem.Create(mSpineTemplate, RayTr, SelectMap, EditListItem.ItemType.Spine);
        item.name = modelIndex + "";
        mDic_SpineItem.Add(modelIndex, item);
        return item.transform;
    }

    /// <summary>
    /// A row is rebound only when it exists and dataIndex is within the template list.
    /// </summary>
    void UpdateItemInfo(int modelIndex, int dataIndex)
    {
        if (mDic_SpineItem.ContainsKey(modelIndex) && lis_SpineTemplate.Count > dataIndex)
        {
            mDic_SpineItem[modelIndex].SetSpineTemplate = lis_SpineTemplate[dataIndex];
        }
    }
    /// <summary>
    /// These handlers need a spawned instance, because they move Level_Spine along with the handle.
    /// </summary>
    void OnClickCentered()
    {
        Drag_Spine.anchoredPosition = new Vector2(0, Drag_Spine.anchoredPosition.y);
        Level_Spine.transform.localPosition = Drag_Spine.anchoredPosition;

    }

    void OnClickMirroring()
    {
        Drag_Spine.anchoredPosition = new Vector2(Drag_Spine.anchoredPosition.x * -1, Drag_Spine.anchoredPosition.y);
        Level_Spine.transform.localPosition = Drag_Spine.anchoredPosition;
    }


    /// <summary>
    /// Only position and angle from the handles are applied; the size is not.
    /// </summary>
    void TargetDragSize(Vector2 p1, Vector2 p2, float p3)
    {
        Sp_target.anchoredPosition = p1;
        Sp_target.localEulerAngles = new Vector3(0, 0, p3);
    }

    /// <summary>
    /// While selected, the instance follows the handle; otherwise the handle snaps back to the
    /// instance, so dragging an unselected piece leaves it in place.
    /// </summary>
    void DragSpine(RectTransform p1, Vector2 p2)
    {
        if(Level_Spine!=null&&isSelect)
        Level_Spine.transform.localPosition = new Vector3(p1.anchoredPosition.x, p1.anchoredPosition.y);
        else if (Level_Spine != null)
        Drag_Spine.anchoredPosition=Level_Spine.transform.localPosition;
    }


    private void OnClickSelect()
    {
        if (EveneBtnSelect != null)
        {
            EveneBtnSelect();
        }
    }
    void SelectMap(SpineTemplate temp)
    {
        OnChangeSpineName(temp.key);
    }
    /// <summary>
    /// The key is used twice in the path: "abc" loads "Spine/level_abc/level_abc". SpinePath is
    /// stored even when loading fails, and a failure is only logged.
    /// </summary>
    void OnChangeSpineName(string arg0)
    {
        if (Level_Spine != null)
        {
            UnityEngine.Object.Destroy(Level_Spine.gameObject);
        }
        SpinePath = arg0;
        try
        {
            Level_Spine = Common.InstantiateDump("Spine/level_" + arg0 + "/level_" + arg0, gameObject);
            // The instance is scaled 50 times and placed at the handle's current position.
            Level_Spine.transform.localScale = new Vector3(50, 50, 1);
            Level_Spine.transform.localPosition = Drag_Spine.localPosition;

            OnClickOpenEditorLis();
        }
        catch (System.Exception)
        {
            Debug.LogError("没有这个动画");
        }
    }
    void OnClickOpenEditorLis()
    {
        Editor_Prefab.gameObject.SetActive(false);
    }

   

    /// <summary>
    /// The animation is spawned first, because the handle and the instance are then both set to
    /// linepos. The fixation is reseeded with the marker's sizeDelta as the size.
    /// </summary>
    public void LoadJson(LitJson.JsonData Json_LineData)
    {

        string[] lineposstr = Json_LineData["linepos"].ToString().Split('|');
        string path= Json_LineData["path"].ToString();

        Debug.Log(path);
        OnChangeSpineName(path);

        Drag_Spine.anchoredPosition = new Vector2(float.Parse(lineposstr[0]), float.Parse(lineposstr[1]));
        Level_Spine.transform.localPosition= new Vector3(float.Parse(lineposstr[0]), float.Parse(lineposstr[1]), 0);



        string[] target_posstr = Json_LineData["target_pos"].ToString().Split('|');
        float target_rot = float.Parse(Json_LineData["target_rot"].ToString());

        Sp_target.anchoredPosition = new Vector2(float.Parse(target_posstr[0]), float.Parse(target_posstr[1]));
        Sp_target.localEulerAngles = new Vector3(0, 0, target_rot);

        Target_Fixation.SetSizeStart(Sp_target.anchoredPosition, Sp_target.sizeDelta, Sp_target.localEulerAngles.z);

        Input_SpineName.text = path;
    }
    /// <summary>
    /// Positions and angle are written as quoted strings with pairs joined by '|', matching the
    /// Split calls in LoadJson.
    /// </summary>
    public string ToJson()
    {
        string Text = "\"name\":\"Edit_Spine\"," +
          "\"path\":\"" + SpinePath + "\"," +
         "\"target_pos\":\"" + Sp_target.anchoredPosition.x + "|" + Sp_target.anchoredPosition.y + "\"," +
         "\"target_rot\":\"" + Sp_target.localEulerAngles.z + "\"," +
          "\"linepos\":\"" + Level_Spine.transform.localPosition.x + "|" + Level_Spine.transform.localPosition.y + "\"";
        return Text;
    }
}
