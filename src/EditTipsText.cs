/*
 * Places one text tip prefab in the editor and lets the user position it. Rows of
 * EditStringTemplate and the name input both load a prefab through ChangeTexture, which then finds
 * the Text named by the matching template's StringTempKey. Two masks stand in for the text:
 * dragmask receives drags, and the text and selectmask copy its anchoredPosition, while a click on
 * selectmask raises EveneBtnSelect. The EditorLis panel's centre and mirror events move the text
 * and both masks together. LoadJson sets dragmask before loading so the text takes the saved
 * position, and ToJson writes it back as "x|y".
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EditTipsText : MonoBehaviour
{
    public ED_Void EveneBtnSelect;
    EditorLis sEditorLis;
    private RectTransform TrackContent;
    private RectTransform TrackModel;
    private RectTransform Editor_Prefab;
    private RectTransform selectmask;
    private RectTransform dragmask;
    ListScrollRect mListView;

    private bool isSelect = true;
    /// <summary>
    /// When selected, dragmask and the panel are shown and selectmask is hidden. When not selected,
    /// only selectmask is active, so a click selects the piece and drags have nothing to receive
    /// them. The masks and panel are assigned in Awake, so this must not be set earlier.
    /// </summary>
    public bool IsSelect
    {
        get { return isSelect; }
        set
        {
            isSelect = value;

            this.selectmask.gameObject.SetActive(!isSelect);

            this.dragmask.gameObject.SetActive(isSelect);

            sEditorLis.gameObject.SetActive(isSelect);
        }
    }

    Dictionary<int, EditListItem> mDic_TextItem = new Dictionary<int, EditListItem>();
    List<EditStringTemplate> lis_EditStringTemplate = new List<EditStringTemplate>();


    private string MapSpritePath = "Assets/Game/Resources/UI/Prefab/TipsText/";
    public List<string> AllSpriteName = new List<string>();

    InputField Input_PrefabName;

    string ScenePrefabName = string.Empty;

    private Text txt;

    GameObject ScenePrefab;

    void Awake()
    {
        Input_PrefabName = WJUtils.FindComponent<InputField>(this.gameObject, "PrefabName");
        Input_PrefabName.onEndEdit.AddListener(ChangeTexture);

        selectmask = WJUtils.FindComponent<RectTransform>(this.gameObject, "selectmask");
        selectmask.gameObject.AddComponent<Button>().onClick.AddListener(this.BeginDraging);

        dragmask = WJUtils.FindComponent<RectTransform>(this.gameObject, "dragmask");
        // dragmask must carry a UGUIDrag component. DragMove ignores the event arguments and reads
        // dragmask's own position.
        this.dragmask.gameObject.GetComponent<UGUIDrag>().Event_Draging += DragMove;

        Editor_Prefab = WJUtils.FindComponent<RectTransform>(this.gameObject, "Editor_Prefab");
        TrackContent = WJUtils.FindComponent<RectTransform>(this.gameObject, "TrackContent");
        TrackModel = WJUtils.FindComponent<RectTransform>(this.gameObject, "TrackModel");
        lis_EditStringTemplate = EditStringTemplate.Lis();

        mListView = WJUtils.FindComponent<ListScrollRect>(this.gameObject, "TrackContent");
        mListView.ED_UpdateItem += UpdateItemInfo;
        mListView.ListViewTranCount(lis_EditStringTemplate.Count, InstantiateItem);

        sEditorLis = PanelManager.Create<EditorLis>("UI/Prefab/Edit/EditorLis", this.gameObject, (panel) =>
        {
            panel.EditorTypr = EditMapEditor.TagerType.TipsText;
            panel.ED_Centered += this.OnClickCentered;
            panel.ED_Mirroring += OnClickMirroring;
        }, PanelManager.CloseType.None); 
        

    }

    /// <summary>
    /// Keeps y and sets x to zero: a text at (120, -40) moves to (0, -40). Both masks then copy it
    /// so the next drag starts from the new place.
    /// </summary>
    private void OnClickCentered()
    {
        if (null == txt) return;
        this.txt.rectTransform.anchoredPosition = new Vector2(0, this.txt.rectTransform.anchoredPosition.y);

        this.dragmask.anchoredPosition = txt.rectTransform.anchoredPosition;

        this.selectmask.anchoredPosition = dragmask.anchoredPosition;
    }
    private void OnClickMirroring()
    {
        if (null == txt) return;
        // Negates x around the anchor: (120, -40) becomes (-120, -40), and mirroring twice
        // restores the start.
        this.txt.rectTransform.anchoredPosition = new Vector2(this.txt.rectTransform.anchoredPosition.x*-1, this.txt.rectTransform.anchoredPosition.y);

        this.dragmask.anchoredPosition = txt.rectTransform.anchoredPosition;

        this.selectmask.anchoredPosition = dragmask.anchoredPosition;
    }

    void BeginDraging()
    {
        this.OnClickSelect();
    }

   /// <summary>
   /// Before any text has loaded, nothing follows the drag. ChangeTexture later copies dragmask's
   /// position onto the new text, so the text still appears where the mask was left.
   /// </summary>
   private void DragMove(RectTransform p1, Vector2 p2)
    {
        if (null != txt)
        {
            this.txt.rectTransform.anchoredPosition = this.dragmask.anchoredPosition;
            this.selectmask.anchoredPosition = dragmask.anchoredPosition;
        }
    }

    /// <summary>
    /// Same row factory as the pen editor: an out-of-range dataIndex gives a row with null data
    /// instead of an exception.
    /// </summary>
    private Transform InstantiateItem(int modelIndex, int dataIndex)
    {
        EditStringTemplate Data = null;
        try
        {
            Data = lis_EditStringTemplate[dataIndex];
        }
        catch (Exception ) { }

        RectTransform TargetItem = GameObject.Instantiate(TrackModel, mListView.transform);
        TargetItem.gameObject.SetActive(true);
        EditListItem item = EditListItem.Create(Data, TargetItem, SelectMap, EditListItem.ItemType.Text);
        item.name = modelIndex + string.Empty;
        mDic_TextItem.Add(modelIndex, item);
        return item.transform;
    }

    /// <summary>
    /// Rows are updated only if already built and only for a data index below the template count.
    /// </summary>
    private void UpdateItemInfo(int modelIndex, int dataIndex)
    {
        if (mDic_TextItem.ContainsKey(modelIndex) && lis_EditStringTemplate.Count > dataIndex)
        {
            mDic_TextItem[modelIndex].SetEditStringTemplate = lis_EditStringTemplate[dataIndex];
        }
    }

    private void SelectMap(EditStringTemplate temp)
    {
        ChangeTexture(temp.PrefabName);
    }

    private void ChangeTexture(string texture_name)
    {
        try
        {
            // Loaded first, so a name with no prefab leaves the current one in place.
            GameObject loaded = Common.InstantiateDump("UI/Prefab/TipsText/" + texture_name, this.gameObject);
            if (ScenePrefab != null)
            {
                GameObject.Destroy(ScenePrefab);
            }
            Input_PrefabName.text = texture_name;
            ScenePrefabName = texture_name;
            ScenePrefab = loaded;

            // The template whose PrefabName matches supplies the child name of the Text to move.
            // If no template matches, the rest is skipped by the catch after the prefab has
            // already been swapped in.
            EditStringTemplate temp = EditStringTemplate.Lis().Find(t => t.PrefabName == texture_name);
            this.txt = WJUtils.FindComponent<Text>(ScenePrefab.gameObject, temp.StringTempKey);
            // Turning off raycasts keeps the text from taking pointer events meant for the masks.
            this.txt.raycastTarget = false;
            this.txt.rectTransform.anchoredPosition = this.dragmask.anchoredPosition;
            this.selectmask.anchoredPosition = dragmask.anchoredPosition;

            // Both masks take the text's size, so the area that can be clicked or dragged matches
            // the text.
            this.dragmask.sizeDelta = txt.rectTransform.sizeDelta;
            this.selectmask.sizeDelta = txt.rectTransform.sizeDelta;
            OnClickOpenEditorLis();
        }
        catch (Exception) { Debug.LogError("没有这个物体的预制"); }
    }

    private void OnClickOpenEditorLis()
    {
        Editor_Prefab.gameObject.SetActive(false);
    }

    private void OnClickSelect()
    {
        EveneBtnSelect?.Invoke();
    }

    /// <summary>
    /// Returns catchKey instead of throwing when the key is missing or the read fails.
    /// </summary>
    string TryGetData(JsonData Json_LineData, string key, string catchKey = "")
    {
        try
        {
            return Json_LineData[key].ToString();
        }
        catch (Exception) { return catchKey; }
    }

    public void LoadJson(JsonData Json_LineData)
    {
        string prefab_name = Json_LineData["prefab_name"].ToString();
        // pos holds "x|y", so "120|-40" sets dragmask to (120, -40). A value with fewer than two
        // parts leaves dragmask where it was.
        if (Json_LineData.ContainsKey("pos"))
        {
            string[] Pos = TryGetData(Json_LineData, "pos", string.Empty).Split('|');
            if (Pos.Length >= 2)
            {
                this.dragmask.anchoredPosition = new Vector2(float.Parse(Pos[0]), float.Parse(Pos[1]));
            }
        }
     
        // Loading runs after dragmask is set because ChangeTexture copies dragmask's position onto
        // the new text.
        this.ChangeTexture(prefab_name);
    }

    /// <summary>
    /// With dragmask at (120, -40) and prefab tip01, the result is
    /// "name":"Edit_TipsText","pos":"120|-40","prefab_name":"tip01", without braces.
    /// </summary>
    public string ToJson()
    {
        // The position is read from dragmask, which the text follows, so a piece whose text has not
        // loaded saves too.
        string data = "\"name\":\"Edit_TipsText\"," +
                       "\"pos\":\"" + this.dragmask.anchoredPosition.x + "|" + this.dragmask.anchoredPosition.y + "\","  +
                      "\"prefab_name\":\"" + ScenePrefabName + "\"";
        return data;
    }
}
