/*
 * Edits one placed scene piece in a map editor: an icon stands in for the piece, and a scrolling
 * list offers every sprite name found on disk. Picking a name, typing one, or loading saved JSON
 * all go through ChangeTexture, which swaps the instantiated scene object and sizes the icon to
 * match it. Drags reported by the EditFixation child move and rotate the icon and the object
 * together. ToJson and LoadJson round-trip the name, position and rotation.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
public class EditPrefab : MonoBehaviour
{
    /// <summary>
    /// Raised when the icon is clicked; nothing happens if no handler is attached.
    /// </summary>
    public ED_Void EveneBtnSelect;
    RawImage Icon_image;
    EditFixation Editor_Fixation;
    RectTransform EditorLis;
    RectTransform TrackContent;
    RectTransform TrackModel;
    Button Btn_Icon_image;

    InputField Input_PrefabName;

    GameObject ScenePrefab;

    string MapSpritePath = "Assets/[UnpackedResources]/Scattered UI/Game/Scene/";
    public List<string> AllSpriteName = new List<string>();
    string ScenePrefabName = string.Empty;

    bool isSelect = true;
    /// <summary>
    /// The setter reaches into components found in Awake, so it must not be set before Awake has
    /// run.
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
            Editor_Fixation.gameObject.SetActive(isSelect);
            EditorLis.gameObject.SetActive(isSelect);
        }
    }

    void Awake()
    {
        Icon_image = WJUtils.FindComponent<RawImage>(gameObject, "Icon_image");
        WJUtils.FindComponent<Button>(gameObject, "CloseEditorLis").onClick.AddListener(OnClickSetting);
        EditorLis = WJUtils.FindComponent<RectTransform>(gameObject, "EditorLis");
        TrackContent = WJUtils.FindComponent<RectTransform>(gameObject, "TrackContent");
        TrackModel = WJUtils.FindComponent<RectTransform>(gameObject, "TrackModel");

        // The icon gets its Button at runtime, so clicking the image itself raises EveneBtnSelect.
        Btn_Icon_image = Icon_image.gameObject.AddComponent<Button>();
        Btn_Icon_image.onClick.AddListener(OnClickSelect);
        Editor_Fixation = WJUtils.FindComponent<EditFixation>(gameObject, "Editor_Fixation");
        Editor_Fixation.Event_DragSize += OnChangeSize;
        Editor_Fixation.Event_Setting += OnClickSetting;
        Input_PrefabName = WJUtils.FindComponent<InputField>(gameObject, "PrefabName");
        // Typing a name and leaving the field loads that prefab; the text ChangeTexture writes
        // back is set from code, not by ending an edit.
        Input_PrefabName.onEndEdit.AddListener(ChangeTexture);
    }

    private void Start()
    {
        // A missing folder leaves the list empty and builds no rows.
        if (Directory.Exists(MapSpritePath))
        {
            FileInfo[] files = new DirectoryInfo(MapSpritePath).GetFiles("*", SearchOption.AllDirectories);
            for (int i = 0; i < files.Length; ++i)
            {
                if (!files[i].Name.EndsWith(".meta"))
                {
                    // Keeps the text before the first dot, so "rock.big.png" gives "rock"; equal
                    // names in different subfolders each get their own row.
                    AllSpriteName.Add(files[i].Name.Split('.')[0]);
                }
            }
        }
        for (int i = 0; i < AllSpriteName.Count; i++)
        {
            // TrackModel is the template row; each clone is switched on and filled in.
            var track = Instantiate(TrackModel, TrackContent.transform);
            track.gameObject.SetActive(true);
            // Copied into a per-iteration local so each button's lambda loads its own name rather
            // than the last one.
            string texture = AllSpriteName[i];
            WJUtils.FindComponent<Text>(track.gameObject, "name").text = texture;
            var btn = WJUtils.FindComponent<Button>(track.gameObject, "btn_select");
            btn.onClick.AddListener(() =>
            {
                // Closes the list before loading the chosen piece.
                OnClickSetting();
                Debug.Log(texture);
                ChangeTexture(texture);
            });
        }
    }

    private void OnChangeSize(Vector2 p1, Vector2 p2, float p3)
    {
        // p1 is the new position and p3 the rotation about z; the scene object, if any, follows
        // the icon.
        Icon_image.rectTransform.anchoredPosition = p1;
        Icon_image.rectTransform.localEulerAngles = new Vector3(0, 0, p3);
        if (ScenePrefab)
        {
            ScenePrefab.transform.localPosition = p1;
            ScenePrefab.transform.localEulerAngles = new Vector3(0, 0, p3);
        }
    }

    void ChangeTexture(string texture_name)
    {
        // Only one scene object exists at a time, so the old one is removed once the new one
        // has loaded.
        try
        {
            // Loaded first, so a name with no prefab leaves the current one in place.
            GameObject loaded = Common.InstantiateDump("UI/Prefab/ScenePrefab/P_" + texture_name, gameObject);
            if (ScenePrefab != null)
            {
                Destroy(ScenePrefab);
            }
            Input_PrefabName.text = texture_name;
            ScenePrefabName = texture_name;
            ScenePrefab = loaded;
            ScenePrefab.transform.localPosition = Icon_image.transform.localPosition;
            ScenePrefab.transform.localEulerAngles = Icon_image.transform.localEulerAngles;
            // The icon takes the prefab's size so the drag frame matches the real object.
            Icon_image.rectTransform.sizeDelta = ScenePrefab.gameObject.GetComponent<RectTransform>().sizeDelta;
        }
        catch (Exception)
        {
            Debug.LogError("没有这个物体的预制");
        }
    }

    void OnClickSetting()
    {
        EditorLis.gameObject.SetActive(!EditorLis.gameObject.activeSelf);
    }

    void OnClickSelect()
    {
        if (EveneBtnSelect != null)
        {
            EveneBtnSelect();
        }
    }

    public void LoadJson(JsonData Json_LineData)
    {
        // Expects "pos" as "x|y", so "12.5|-3" places the icon at (12.5, -3).
        string prefab_name = Json_LineData["prefab_name"].ToString();
        string[] pos = Json_LineData["pos"].ToString().Split('|');
        string rot = Json_LineData["rot"].ToString();
        Icon_image.rectTransform.anchoredPosition = new Vector2(float.Parse(pos[0]), float.Parse(pos[1]));
        Icon_image.rectTransform.localEulerAngles = new Vector3(0, 0, float.Parse(rot));
        // Position and rotation are set first because ChangeTexture copies them onto the new scene
        // object.
        ChangeTexture(prefab_name);
        // Runs after the load so the frame starts from the size the prefab gave the icon.
        Editor_Fixation.SetSizeStart(Icon_image.rectTransform.anchoredPosition, Icon_image.rectTransform.sizeDelta, Icon_image.rectTransform.localEulerAngles.z);
    }

    public string ToJson()
    {
        // Returns a fragment with no outer braces, so the caller must wrap it. Position is written
        // as "x|y", the format LoadJson splits. It is the icon's, which the scene object copies,
        // so a piece with no prefab loaded yet saves too.
        string s = "\"name\":\"Edit_Prefab\"," +
              "\"prefab_name\":\"" + ScenePrefabName + "\"," +
              "\"pos\":\"" + Icon_image.transform.localPosition.x + "|" +
              Icon_image.transform.localPosition.y + "\"," +
              "\"rot\":\"" + Icon_image.transform.localEulerAngles.z + "\"";
        return s;
    }
}
