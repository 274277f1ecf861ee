/*
 * Handles one rectangular no-draw area in the map editor, whose position, size and rotation are
 * set by a drag handle and an angle input. It can also be centered or mirrored, and it is saved to
 * and loaded from JSON. Awake looks up the icon, a BoxCollider2D and a LineRenderer, adds a Button
 * to btn_select that raises EveneBtnSelect, and creates an EditorLis panel. That panel is wired to
 * centering, mirroring and angle changes. Whichever way the icon changes, the handle is reset with
 * the icon's own position, size and angle so both stay matched.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GALTEVIO;
using System.IO;
using LitJson;

public class EditNoDraw : MonoBehaviour
{
	private bool isSelect = true;
	public bool IsSelect
	{
		set{ 
			this.isSelect = value;
			// Selection shows or hides the drag handle and the side panel together.
			Editor_Fixation.gameObject.SetActive(isSelect);
			sEditorLis.gameObject.SetActive(isSelect);
		}
		get { return this.isSelect;}
	}
	public ED_Void EveneBtnSelect;
	private RectTransform ObjIcon;
	private LineRenderer Line_Track;
	private EditFixation Editor_Fixation;
	private BoxCollider2D sBoxCollider2D;
	private EditorLis sEditorLis;

	private void Awake()
	{
		InitUI();
	}
	private void InitUI()
	{
		ObjIcon = WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon");
		sBoxCollider2D = WJUtils.FindComponent<BoxCollider2D>(gameObject, "ObjIcon");
		Line_Track = WJUtils.FindComponent<LineRenderer>(gameObject, "Line_Track");
		GameObject btn = WJUtils.FindComponent<RectTransform>(gameObject, "btn_select").gameObject;
		Button mbtn = btn.AddComponent<Button>();
		mbtn.onClick.AddListener(OnClickSelect);

		Editor_Fixation = WJUtils.FindComponent<EditFixation> (gameObject, "Editor_Fixation");
		Editor_Fixation.Event_DragSize += OnChangeSize;

		sEditorLis = PanelManager.Create<EditorLis>("UI/Prefab/Edit/EditorLis", gameObject, (EditorLis panel) =>{ 
			panel.EditorTypr = EditMapEditor.TagerType.NoDraw;
			panel.ED_Centered = panel.ED_Centered + OnClickCentered;
			panel.ED_Mirroring = panel.ED_Mirroring + OnClickMirroring;
			// Angle edits in the panel's input rotate the icon through OnChangeAngles01.
			panel.ED_ChangeRectObj_01 = panel.ED_ChangeRectObj_01 + OnChangeAngles01;});
	}

	private void OnClickCentered()
	{
		ObjIcon.anchoredPosition = new Vector2(0 , ObjIcon.anchoredPosition.y);
		Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
	}
	private void OnClickMirroring()
	{
		// Mirrors about x = 0, so (150, 40) becomes (-150, 40), keeping size and angle.
		ObjIcon.anchoredPosition = new Vector2(ObjIcon.anchoredPosition.x * -1, ObjIcon.anchoredPosition.y);
		Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
	}

	private void OnChangeAngles01(float angles)
	{
		ObjIcon.localEulerAngles = new Vector3(0, 0, angles);
		// The handle is reset after rotating so it lines up with the turned icon.
		Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, angles);
	}
	private void OnChangeSize (Vector2 p1, Vector2 p2, float p3)
	{
		// Applies position, size and angle from the drag, then echoes the angle back so the
		// panel's input shows it.
		ObjIcon.anchoredPosition = p1;
		ObjIcon.sizeDelta = p2;
		ObjIcon.localEulerAngles = new Vector3(0, 0, p3);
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
		// "size" and "pos" hold "a|b" pairs and "rotate" a single number, in the format ToJson
		// writes.
		string[] size = Json_LineData["size"].ToString().Split('|');
		string[] pos = Json_LineData["pos"].ToString().Split('|');
		float angles = float.Parse(Json_LineData["rotate"].ToString());
		ObjIcon.anchoredPosition = new Vector2(float.Parse(pos[0]), float.Parse(pos[1]));
		ObjIcon.sizeDelta = new Vector2(float.Parse(size[0]), float.Parse(size[1]));
		ObjIcon.localEulerAngles = new Vector3(0, 0, angles);
		// The handle is reset only after all three values are set, so it takes the loaded shape.
		Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.sizeDelta, ObjIcon.localEulerAngles.z);
		sEditorLis.ChangeInput01(ObjIcon.localEulerAngles.z);
	}

	public string ToJson()
	{
		string str = "\"name\":\"Edit_NoDraw\",";

		// Output has no enclosing braces, for example
		// "name":"Edit_NoDraw","size":"200|80","pos":"0|-50","rotate":"30".
		str += "\"size\":\"" + ObjIcon.sizeDelta.x + "|"  + ObjIcon.sizeDelta.y + "\",";
		str += "\"pos\":\"" + ObjIcon.anchoredPosition.x + "|"  + ObjIcon.anchoredPosition.y + "\",";
		return str += "\"rotate\":\"" + ObjIcon.localEulerAngles.z + "\"";
	}
}
