/*
 * Handles one mount point in the map editor: an icon that can be dragged, centered and mirrored,
 * and that is saved to and loaded from JSON. Awake finds the icon and its drag handle, adds a
 * Button to btn_select that raises EveneBtnSelect, and creates an EditorLis panel wired to
 * centering and mirroring. The drag handle reports position and angle through OnChangeSize. Only
 * the position is applied to the icon, while the angle goes to the panel's input. The handle is
 * reset at a fixed 100x100 size each time.
 */
using DG.Tweening;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GALTEVIO;
using System.IO;
using LitJson;

//挂载点
public class EditMountPoint : MonoBehaviour
{
	private bool isSelect = true;
	public bool IsSelect
	{
		// Shows or hides both the side panel and the drag handle along with the selection.
		set{ 
			this.isSelect = value;
			sEditorLis.gameObject.SetActive(isSelect);
			Editor_Fixation.gameObject.SetActive(isSelect);
		}
		get { return this.isSelect;}
	}
	public ED_Void EveneBtnSelect;
	private RectTransform ObjIcon;
	private EditFixation Editor_Fixation;
	private EditorLis sEditorLis;

	private void Awake()
	{
		InitUI();
	}
	private void InitUI()
	{
		ObjIcon = WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon");
		GameObject btn = WJUtils.FindComponent<RectTransform>(gameObject, "btn_select").gameObject;
		Button mbtn = btn.AddComponent<Button>();
		mbtn.onClick.AddListener(OnClickSelect);

		Editor_Fixation = WJUtils.FindComponent<EditFixation> (gameObject, "Editor_Fixation");
		Editor_Fixation.Event_DragSize += OnChangeSize;

		sEditorLis = PanelManager.Create<EditorLis>("UI/Prefab/Edit/EditorLis", gameObject, (EditorLis panel) =>{ 
			panel.EditorTypr = EditMapEditor.TagerType.MountPoint;
			panel.ED_Centered = panel.ED_Centered + OnClickCentered;
			panel.ED_Mirroring = panel.ED_Mirroring + OnClickMirroring;});
	}
	private void OnClickCentered()
	{
		// Centering sets x to zero, keeps y, and moves the handle to match.
		ObjIcon.anchoredPosition = new Vector2(0 , ObjIcon.anchoredPosition.y);
		Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, new Vector2(100,100), ObjIcon.localEulerAngles.z);
	}
	private void OnClickMirroring()
	{
		// Mirrors about x = 0, so (150, 40) becomes (-150, 40).
		ObjIcon.anchoredPosition = new Vector2(ObjIcon.anchoredPosition.x * -1, ObjIcon.anchoredPosition.y);
		Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, new Vector2(100, 100), ObjIcon.localEulerAngles.z);
	}
	private void OnChangeSize (Vector2 p1, Vector2 p2, float p3)
	{
		ObjIcon.anchoredPosition = p1;
		sEditorLis.ChangeInput01(p3);
	}

	private void OnClickSelect()
	{
		if(EveneBtnSelect != null)
		{
			EveneBtnSelect();
		}
	}
	//加载地图编辑器内容
	public void LoadJson(JsonData Json_LineData)
	{
		// "pos" holds "x|y", in the format ToJson writes.
		string[] pos = Json_LineData["pos"].ToString().Split('|');
		ObjIcon.anchoredPosition = new Vector2(float.Parse(pos[0]), float.Parse(pos[1]));
		Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, new Vector2(100,100), ObjIcon.localEulerAngles.z);
		sEditorLis.ChangeInput01(ObjIcon.localEulerAngles.z);
	}

	public string ToJson()
	{
		// Returns JSON members without enclosing braces, for example
		// "name":"Edit_MountPoint","pos":"12|-30".
		string str = "\"name\":\"Edit_MountPoint\",";
		return str += "\"pos\":\"" + ObjIcon.anchoredPosition.x + "|"  + ObjIcon.anchoredPosition.y + "\"";
	}
}
