/*
 * Shows the level list of the map editor as a scrolling list of rows, grouped under titles, each
 * with a preview image loaded from a folder the user picks, and opens an editor panel for the
 * chosen level. Awake reads the saved folder and the count of added levels from PlayerPrefs and
 * rebuilds those extra levels from the last template. It then loads the previews and gives the
 * list view its row and group factories. The list view then calls UpdateItemInfo to bind rows to
 * data indexes, and previews in mLis_Texture are matched by the same index, so InitTexture must
 * run again whenever the template list grows. Choosing a level hides this panel until the editor's
 * close callback shows it again.
 */
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GALTEVIO;
using System.Text;
using System.IO;
using LitJson;

public class EditMapLis : MonoBehaviour
{
	/// <summary>
	/// Both paths are built from the chosen folder and stay empty until one is set; SelectLevel
	/// will not open the editor while either is empty.
	/// </summary>
	public static string MapConfig = string.Empty;
	public static string MapBrief = string.Empty;
	private EditMapEditor sEditMapEditor;
	/// <summary>
	/// Count of levels added after the loaded templates, saved so Awake can rebuild them.
	/// </summary>
	private int AddMapConfig;
	private ScrollRect mScrollRect;
	private ListScrollRect mListView;			//区域滑动
	private RectTransform mContent;             //content
	private RectTransform mGardeModel;			//关卡脚本预制体
	private RectTransform mGroupTitle;			//每10关宣传图
	private void Awake()
	{
		input = WJUtils.FindComponent<InputField>(gameObject, "InputPath");
		input.onEndEdit.AddListener(OnEndEditPath);
		// An empty stored path means no folder has been chosen, so both static paths stay empty.
		path = PlayerPrefs.GetString("Edit_MapConfigPath" , string.Empty);
		if(path != string.Empty)
		{
			MapConfig = path + "/MapConfig/";
			MapBrief = path + "/MapBrief/";
			input.text = path;
		}
		WJUtils.FindComponent<Button>(gameObject, "btn_update").onClick.AddListener(OnClickAddOneLevel);

		mScrollRect = WJUtils.FindComponent<ScrollRect>(gameObject, "Scroll View");
		mListView = WJUtils.FindComponent<ListScrollRect>(gameObject, "Content");
		mContent = WJUtils.FindComponent<RectTransform>(gameObject, "Content");
		mGroupTitle = WJUtils.FindComponent<RectTransform>(gameObject, "GroupTitle");
		mGardeModel = WJUtils.FindComponent<RectTransform>(gameObject, "GardeModel");
		lis_MapTemplate =  MapTemplate.Lis();
		// Templates flagged IsNull are removed so that every data index points at a real level.
		lis_MapTemplate.RemoveAll((MapTemplate temp) =>{ return temp.IsNull; });

		AddMapConfig = PlayerPrefs.GetInt("Edit_MapConfigAddCount" , 0);
		// Each new level is built from the current last one, so replaying the count rebuilds the
		// same sequence of keys.
		for (int i = 0; i < AddMapConfig; i++) {
			NewMapConfig();
		}

		// Previews must exist before the list view binds rows, since UpdateItemInfo reads
		// mLis_Texture by data index.
		InitTexture();
		mListView.ED_UpdateItem += UpdateItemInfo;
		mListView.ListViewTranCount(lis_MapTemplate.Count, InstantiateItem, mGroupItemCount, InstantiateGroup);

		// Invoke by name calls OnEnable after 0.1 seconds, reloading previews and the visible rows
		// once setup is done.
		Invoke("OnEnable" , 0.1f);
	}
	/// <summary>
	/// Rows per group title; InstantiateGroup labels each group as MapIndex to MapIndex+9, which
	/// assumes ten.
	/// </summary>
	private int mGroupItemCount = 10;
	private Dictionary<int, MapGarde> mDic_MapGarde = new Dictionary<int, MapGarde>();
	private List<MapTemplate> lis_MapTemplate = MapTemplate.Lis();
	private List<Texture2D> mLis_Texture = new List<Texture2D>();
	private void OnClickAddOneLevel()
	{
		// Each click adds one full group of ten levels, saving the count after each one.
		for (int i = 0; i < 10; i++) {
			AddMapConfig ++;
			PlayerPrefs.SetInt("Edit_MapConfigAddCount" , AddMapConfig);
			PlayerPrefs.Save();
			NewMapConfig();

		}
		InitTexture();
		mListView.ListViewTranCount(lis_MapTemplate.Count, (Transform)null);
		mListView.UpdateShow();
		// Scrolls to the first of the ten new rows.
		ContentToMaxMap(lis_MapTemplate.Count - 10);
	}
	private void NewMapConfig()
	{
		// Needs at least one template and an integer key; a last key of "120" with MapIndex 120
		// gives key "121" and MapIndex 121.
		MapTemplate lastTemp = lis_MapTemplate[lis_MapTemplate.Count - 1];
		MapTemplate newTemp = new MapTemplate();
		newTemp.key = (int.Parse(lastTemp.key) + 1) + string.Empty;
		newTemp.MapIndex = lastTemp.MapIndex + 1;
		newTemp.IsNull = false;
		lis_MapTemplate.Add(newTemp);
	}
	InputField input;
	string path;
    private void OnEnable()
    {
		InitTexture();
		mListView.UpdateShow();
    }
	private void InitTexture()
	{
		// The previews made for the list before are released, for the rows take the new ones.
		foreach (Texture2D old in mLis_Texture)
			Destroy (old);
		mLis_Texture.Clear();
		for (int i = 0; i < lis_MapTemplate.Count; i++) {
			Texture2D mTexture;
			// Looks for level_<key> image bytes in MapBrief first and falls back to Resources.Load
			// on the same path; a null result is still added so indexes stay aligned.
			byte[] bytes = ResourceManager.LoadImageByte(MapBrief, "level_" + lis_MapTemplate[i].key);
			if (bytes != null) {
				// The 256x256 size is only a start, as LoadImage resizes the texture to the image.
				mTexture = new Texture2D (256, 256);
				mTexture.LoadImage (bytes);
			}
			else
				mTexture = Resources.Load<Texture2D> (MapBrief + "level_" + lis_MapTemplate[i].key);
			mLis_Texture.Add (mTexture);
		}

	}




	/// <summary>
	/// The target offset is the negated y of the row at data index count, tweened over one second;
	/// the visible rows are refreshed at the end because the tween moves the content directly.
	/// </summary>
	private void ContentToMaxMap(int count)
	{
		float contentHeight = mContent.rect.height;
		float srollHeigth = mScrollRect.GetComponent<RectTransform>().rect.height;
		float max = mListView.GetAnchoredPositionByDataIndex(count).y;
		max = -max;
		DOTween.To(() => { return mContent.anchoredPosition.y; }, a => { mContent.anchoredPosition = new Vector2(mContent.anchoredPosition.x, a); }, max, 1).SetEase(Ease.OutCubic)
			.OnComplete(() => { mListView.UpdateShow(); });
	}
	private Transform InstantiateItem(int modelIndex, int dataIndex)
	{
		MapTemplate temp = null;
		try{
			temp = lis_MapTemplate[dataIndex];
		}
		catch(Exception e){}
		// Clones the hidden row template under the list view and activates it.
		RectTransform rect = Instantiate(mGardeModel, mListView.transform);
		rect.gameObject.SetActive(true);
		MapGarde mMapGarde = MapGarde.Create(temp, rect, SelectLevel);
		mMapGarde.name = modelIndex + string.Empty;
		// Dictionary.Add throws on a repeated model index, so each model index must be created
		// only once.
		mDic_MapGarde.Add(modelIndex, mMapGarde);

		return mMapGarde.transform;
	}
	private Transform InstantiateGroup(int dataIndex)
	{	
		RectTransform rect = Instantiate(mGroupTitle);
		// Uses the first template of the group; group 2 starting at MapIndex 21 shows "21-30".
		Common.SetString(rect.gameObject, "lb_title", "@1009",  lis_MapTemplate[dataIndex * mGroupItemCount].MapIndex.ToString() + "-" + (lis_MapTemplate[dataIndex * mGroupItemCount].MapIndex + 9).ToString());
		return rect.transform;
	}
	private void UpdateItemInfo(int modelIndex, int dataIndex)
	{
		
		// Skips rows not yet created and data indexes past the end of the list.
		if (mDic_MapGarde.ContainsKey(modelIndex) && lis_MapTemplate.Count > dataIndex) {
			mDic_MapGarde [modelIndex].SetEditMapTemplate = lis_MapTemplate [dataIndex];
			mDic_MapGarde [modelIndex].SetMapTexture = mLis_Texture [dataIndex];
		}
	}

	private void SelectLevel(MapTemplate temp)
	{
		if (MapConfig == string.Empty || MapBrief == string.Empty) 
		{
			Debug.LogError (Common.GetString ("@1078"));
			return;
		}
		// The editor gets the template, both paths and the close callback, then this list hides
		// itself.
		sEditMapEditor = PanelManager.Create<EditMapEditor>("UI/Prefab/Edit/Edit_MapEditor", GameObject.Find("Canvas"), (EditMapEditor panel) => 
				{
					panel.mMapTemplate = temp;
					panel.Event_CloseMapEditor = CloseMapEditor;
					panel.MapConfig = MapConfig;
					panel.MapBrief = MapBrief; 
				});
		gameObject.SetActive (false);
	}

	//关卡路径改变
	private  void OnEndEditPath(string arg0)
	{
		// Empty input restores the previous path and logs an error, leaving the folders unchanged.
		if(arg0 == string.Empty)
		{
			input.text = path;
			Debug.LogError(Common.GetString("@1079"));
			return;
		}
		path = arg0;
		MapConfig = arg0 + "/MapConfig/";
		MapBrief = arg0 + "/MapBrief/";
		// Calls ResourceManager.CreateFile on both subfolder paths before saving the new path.
		ResourceManager.CreateFile(MapConfig);
		ResourceManager.CreateFile(MapBrief);
		PlayerPrefs.SetString("Edit_MapConfigPath" , arg0);
		PlayerPrefs.Save();
		// Reloads the previews and rows from the new folder.
		OnEnable();
	}
	private void CloseMapEditor()
	{
		// Destroys the editor panel and shows the list again.
		sEditMapEditor.DirectDestroy();
		sEditMapEditor = null;
		gameObject.SetActive (true);
	}
}
