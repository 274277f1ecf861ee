/*
 * Places one animated pen prefab in the editor. Awake creates an EditorLis panel, wires the name
 * input field, and gives the scrolling list the PenTemplate count with InstantiateItem as the row
 * factory. Choosing a row and finishing an edit in the input field both lead to ChangeTexture.
 * ChangeTexture replaces the scene prefab, plays its animation, makes its sp_pen image clickable
 * and hides Editor_Prefab. Clicking the pen raises EveneBtnSelect, and LoadJson and ToJson restore
 * and save the prefab by name.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EditTipsPen : MonoBehaviour
{
    public ED_Void EveneBtnSelect;
    EditorLis sEditorLis;
    private RectTransform TrackContent;
    private RectTransform TrackModel;
    private RectTransform Editor_Prefab;
    ListScrollRect mListView;
    private bool isSelect = true;
    /// <summary>
    /// The setter shows or hides the EditorLis panel along with the flag, and sEditorLis is only
    /// assigned in Awake, so it must not be set before Awake runs.
    /// </summary>
    public bool IsSelect { 
        get { return isSelect; }
        set {
            isSelect = value;
            sEditorLis.gameObject.SetActive(isSelect);
        }
    }

    /// <summary>
    /// Rows are keyed by the list view's model index, and InstantiateItem uses Dictionary.Add, so a
    /// model index built twice throws.
    /// </summary>
    Dictionary<int, EditListItem> mDic_PenItem = new Dictionary<int, EditListItem>();
    List<PenTemplate> lis_PenTemplate = new List<PenTemplate>();


    private string MapSpritePath = "Assets/Game/Resources/UI/Prefab/TipsPen/";
    public List<string> AllSpriteName = new List<string>();

    InputField Input_PrefabName;

    string ScenePrefabName = string.Empty;

    GameObject ScenePrefab;

    void Awake()
    {
        sEditorLis = PanelManager.Create<EditorLis>("UI/Prefab/Edit/EditorLis", gameObject, (panel) =>
        {
            panel.EditorTypr = EditMapEditor.TagerType.TipsPen;

        }, PanelManager.CloseType.None);

        Input_PrefabName = WJUtils.FindComponent<InputField>(this.gameObject, "PrefabName");
        Input_PrefabName.onEndEdit.AddListener(ChangeTexture);
        Editor_Prefab = WJUtils.FindComponent<RectTransform>(this.gameObject, "Editor_Prefab");
        TrackContent = WJUtils.FindComponent<RectTransform>(this.gameObject, "TrackContent");
        TrackModel = WJUtils.FindComponent<RectTransform>(this.gameObject, "TrackModel");
        lis_PenTemplate = PenTemplate.Lis();

        mListView = WJUtils.FindComponent<ListScrollRect>(this.gameObject, "TrackContent");
        mListView.ED_UpdateItem += UpdateItemInfo;
        mListView.ListViewTranCount(lis_PenTemplate.Count, InstantiateItem);
    }
    /// <summary>
    /// If dataIndex is past the end of the template list, the exception is swallowed and the row is
    /// built with null data; UpdateItemInfo can fill it when the list view reports a data index for
    /// that model index.
    /// </summary>
    private Transform InstantiateItem(int modelIndex, int dataIndex)
    {
        PenTemplate Data = null;
        try
        {
            Data = lis_PenTemplate[dataIndex];
        }
        catch (Exception ) { }

        RectTransform TargetItem = GameObject.Instantiate(TrackModel, mListView.transform);
        TargetItem.gameObject.SetActive(true);
        EditListItem item = EditListItem.Create(Data, TargetItem, SelectMap, EditListItem.ItemType.Pen);
        item.name = modelIndex + string.Empty;
        mDic_PenItem.Add(modelIndex, item);
        return item.transform;
    }

    private void UpdateItemInfo(int modelIndex, int dataIndex)
    {
        // Only rows already built are updated, and only for data indices below the count; with 5
        // templates, dataIndex 5 is skipped and the row keeps its old template.
        if(mDic_PenItem.ContainsKey(modelIndex) && lis_PenTemplate.Count> dataIndex)
        {
            mDic_PenItem[modelIndex].SetPenTemplate = lis_PenTemplate[dataIndex];
        }
    }

    private void SelectMap(PenTemplate temp)
    {
        ChangeTexture(temp.PrefabName);
    }

    /// <summary>
    /// The old prefab is destroyed before the new one is loaded, so a name with no prefab leaves
    /// nothing shown. Setting InputField.text fires onValueChanged but not onEndEdit, so this
    /// method does not call itself again.
    /// </summary>
    private void ChangeTexture(string texture_name)
    {
        if (ScenePrefab != null)
        {
            GameObject.Destroy(ScenePrefab);
        }
        try
        {
            Input_PrefabName.text = texture_name;
            ScenePrefabName = texture_name;
            ScenePrefab = Common.InstantiateDump("UI/Prefab/TipsPen/" + texture_name, this.gameObject);
            ScenePrefab.GetComponent<Animator>().Play(texture_name);
            Image img = WJUtils.FindComponent<Image>(ScenePrefab.gameObject, "sp_pen");
            img.raycastTarget = true;
            // A GraphicRaycaster and a Button are added to sp_pen so that clicks on the image
            // reach OnClickSelect.
            img.gameObject.AddComponent<GraphicRaycaster>();

            RectTransform sp_pen = WJUtils.FindComponent<RectTransform>(ScenePrefab.gameObject, "sp_pen");
            Button btn = sp_pen.gameObject.AddComponent<Button>();
            btn.onClick.AddListener(OnClickSelect);

            // This is reached only if every earlier step succeeded, so Editor_Prefab stays visible
            // after a failed load.
            OnClickOpenEditorLis();
        }
        catch (Exception ) { Debug.LogError("没有这个物体的预制"); }
    }

    private void OnClickOpenEditorLis()
    {
        Editor_Prefab.gameObject.SetActive(false);
    }


    private void OnClickSelect()
    {
        EveneBtnSelect?.Invoke();
    }

    public void LoadJson(JsonData Json_LineData)
    {
        // prefab_name is read without a guard, so the data must contain that key.
        string prefab_name = Json_LineData["prefab_name"].ToString();
        this.ChangeTexture(prefab_name);
    }

    public string ToJson()
    {
        // The result is a list of members without braces. For a prefab named pen01 it is
        // "name":"Edit_TipsPen","prefab_name":"pen01".
        string data = "\"name\":\"Edit_TipsPen\"," +
                 "\"prefab_name\":\"" + ScenePrefabName + "\"";
        return data;
    }
}
