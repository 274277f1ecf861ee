/*
 * Drives one editable picture in a scene editor: it lists sprite file names found in a folder as
 * clickable rows, and swaps the picture's sprite when a row is picked. Awake looks up the child
 * widgets that IsSelect, Start and the handlers all use, so it must run before them. IsSelect
 * switches between drag mode, where the settings button shows, and click mode, where tapping the
 * picture raises EveneBtnSelect. ChangeTexture keeps SpriteName current so that ToJson and
 * LoadJson can save and restore the sprite, position and size.
 */
using System;
using LitJson;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EditImage : MonoBehaviour
{
    /// <summary>
    /// Relative path, resolved against the process working directory; Start lists names from here,
    /// while ChangeTexture loads them from Resources under a different path.
    /// </summary>
    private string MapSpritePath = "Assets/[UnpackedResources]/Scattered UI/Game/Scene/";
    public List<string> AllSpriteName = new List<string>();
    private string SpriteName = string.Empty;

    public ED_Void EveneBtnSelect;

    private UGUIDrag Drag_Icon_image;
    private Button Btn_Icon_image;
    private Image Icon_image;
    /// <summary>
    /// The initializer sets only this field; the widget changes in the setter happen on the first
    /// assignment to IsSelect.
    /// </summary>
    private bool isSelect = true;
    public bool IsSelect
    {
        set
        {
            isSelect = value;
            Drag_Icon_image.enabled = isSelect;
            Btn_Icon_image.enabled = !isSelect;
            Btn_Setting.gameObject.SetActive(isSelect);
            EditorLis.gameObject.SetActive(false);
        }
        get { return isSelect; }
    }

    private Button Btn_Setting;

    private RectTransform EditorLis;
    private RectTransform TrackContent;
    private RectTransform TrackModel;
    // Use this for initialization
    private void Awake()
    {
        Icon_image = WJUtils.FindComponent<Image>(gameObject, "Icon_image");
        Btn_Setting = WJUtils.FindComponent<Button>(gameObject, "btn_setting");
        Btn_Setting.onClick.AddListener(OnClickSetting);

        WJUtils.FindComponent<Button>(gameObject, "CloseEditorLis").
                          onClick.AddListener(OnClickSetting);
        EditorLis = WJUtils.FindComponent<RectTransform>(gameObject, "EditorLis");
        TrackContent = WJUtils.FindComponent<RectTransform>(gameObject, "TrackContent");
        TrackModel = WJUtils.FindComponent<RectTransform>(gameObject, "TrackModel");
        // The button is added at runtime, so the prefab's image needs none; IsSelect enables it
        // only while the image is not selected.
        Btn_Icon_image = Icon_image.gameObject.AddComponent<Button>();
        Btn_Icon_image.onClick.AddListener(OnClickSelect);
        Drag_Icon_image = Icon_image.gameObject.GetComponent<UGUIDrag>();
    }

    void Start()
    {
        if (Directory.Exists(MapSpritePath))
        {
            DirectoryInfo Dir = new DirectoryInfo(MapSpritePath);
            FileInfo[] MapFile = Dir.GetFiles("*", SearchOption.AllDirectories);
            for (int i = 0; i < MapFile.Length; i++)
            {
                if (!MapFile[i].Name.EndsWith(".meta"))
                {
                    // Keeps the text before the first dot: tree.png gives tree, and a.b.png gives
                    // a. Files with the same stem in different subfolders add the same name twice.
                    AllSpriteName.Add(MapFile[i].Name.Split('.')[0]);
                }
            }
        }
        for (int i = 0; i < AllSpriteName.Count; i++)
        {
            Component BtnTemp = GameObject.Instantiate(TrackModel, TrackContent.transform);
            BtnTemp.gameObject.SetActive(true);
            // A new local on each pass, so each row's listener captures its own name rather than
            // the last one.
            var texture = AllSpriteName[i];
            WJUtils.FindComponent<Text>(BtnTemp.gameObject, "name").text = texture;
            WJUtils.FindComponent<Button>(BtnTemp.gameObject, "btn_select").onClick.AddListener(() =>
            {
                OnClickSetting();
                Debug.Log(texture);
                ChangeTexture(texture);
            });
        }
    }

    private void OnClickSelect()
    {
        if (EveneBtnSelect != null)
        {
            EveneBtnSelect();
        }
    }

    private void OnClickSetting()
    {
        EditorLis.gameObject.SetActive(!EditorLis.gameObject.activeSelf);
    }

    private void ChangeTexture(string texture_name)
    {
        SpriteName = texture_name;
        Icon_image.sprite = Resources.Load<Sprite>("UI/Texture/Scene/" + texture_name);
        // Resizes the image to the sprite's own size, replacing any earlier sizeDelta.
        Icon_image.SetNativeSize();
    }
    // 从 JsonData 中初始化 图片对象
    public void LoadJson(JsonData Json_LineData)
    {
        // texture|linepos|size
        string texture = Json_LineData["texture"].ToString();
        string[] linepos = Json_LineData["linepos"].ToString().Split('|');
        string[] texturesize = Json_LineData["size"].ToString().Split('|');
        // Must come before the size is applied, because SetNativeSize inside ChangeTexture would
        // overwrite the saved size.
        ChangeTexture(texture);
        Icon_image.rectTransform.sizeDelta = new Vector2(float.Parse(texturesize[0]), float.Parse(texturesize[1]));
        Icon_image.rectTransform.anchoredPosition = new Vector2(
            float.Parse(linepos[0]), float.Parse(linepos[1]));
    }
    // 将对象压缩成 Json
    public string ToJson()
    {
        string Json_String;
        // Produces members only, with no enclosing braces: a sprite at (10,-5) sized 100 by 50
        // gives "linepos":"10|-5","size":"100|50". Numbers are written in the current culture, as
        // float.Parse reads them in LoadJson.
        Json_String = "\"name\":\"Edit_Image\"," +
            "\"texture\":\"" + SpriteName + "\"," +
            "\"linepos\":\"" + Icon_image.rectTransform.anchoredPosition.x.ToString() + "|" + Icon_image.rectTransform.anchoredPosition.y.ToString() + "\"," +
            "\"size\":\"" + Icon_image.rectTransform.sizeDelta.x.ToString() + "|" + Icon_image.rectTransform.sizeDelta.y.ToString() + "\"";
        return Json_String;
    }
}
