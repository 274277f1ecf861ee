/*
 * Models one editable solid piece in the map editor: a circle, rectangle or triangle shape with a
 * behaviour attribute that picks its texture and decides which settings panels and move path
 * appear. Awake finds the child parts and creates an EditorLis panel, whose events set centring,
 * mirroring, angle, rotation time and direction, and move speed; EditFixation drag events set the
 * icon's position, scale and angle. ChangeType swaps the draw component and collider on ObjIcon
 * and then ClickNewTexture applies the attribute, so nothing that touches sImageDrawBase may run
 * before the first ChangeType. LoadJson restores the state from a JSON object, and ToJson writes
 * it back as a field list without braces.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System;

public class EditSolidObj : MonoBehaviour
{ 
    /// <summary>
    /// Start builds the shape from this value for pieces that have no draw component yet.
    /// </summary>
    public ObjType eObjType = ObjType.Triangle;
    public AttributeType eAttributeType = AttributeType.Component;
    /// <summary>
    /// ClickNewTexture overwrites this with the key it passes to UpdateTexture, and ToJson writes
    /// it as the texture field.
    /// </summary>
    public string TextureName = "component";
    /// <summary>
    /// Raised by OnClickSelect when btn_select is clicked; while it is null, a click does nothing.
    /// </summary>
    public ED_Void EveneBtnSelect;

    /// <summary>
    /// Track points whose TrackIndex values OnDestroyTrack keeps in step with their list positions.
    /// </summary>
    private List<EditorTrackModel> Lis_TrackModel = new List<EditorTrackModel>();
    /// <summary>
    /// Move path points read from the vec field by LoadJson; they are given to the path object when
    /// ClickNewTexture first creates it for the Move attribute.
    /// </summary>
    List<Vector2> mLis_Position=new List<Vector2>();
 
    private EditTips MoveLine;
    private RawImageMove sRawImageMove;
    private ImageDrawBase sImageDrawBase;
    private Collider2D cCollider;
  
    private RectTransform RectEditor;
    private RectTransform ObjIcon;
    private RectTransform RectTrack;
    private LineRenderer Line_Track;
    private RectTransform TrackContent;
    private EditorTrackModel sTrackModel;
    private EditFixation Editor_Fixation;
    private Rigidbody2D ObjRigidbody;
    private RectTransform mSetRotate;
    private RectTransform mSetMove;
    private EditorLis sEditorLis;
   
    private bool IsLoop;
    private bool IsOpenRigidbody;
    private bool IsOpenMove;
    private bool isSelect = true;
    private int fRotate_Directio;
    private float fRotate_Time;
    private float fMove_Speed;


    /// <summary>
    /// RectEditor and sEditorLis are found in Awake, so this may only be set after Awake has run.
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
            RectEditor.gameObject.SetActive(isSelect);
            sEditorLis.gameObject.SetActive(isSelect);
            if (MoveLine != null)
            {
                MoveLine.gameObject.SetActive(isSelect);
            }
        }
    }
    public enum ObjType
    {
        Circle, Rectangle, Triangle
    }
    public enum AttributeType
    {
        Component, Gravity, Seesaw, FixedRotation, Move, Pitfall, Spring, UnableDraw
    }

    void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        ObjIcon = WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon");
        ObjRigidbody = WJUtils.FindComponent<Rigidbody2D>(gameObject, "ObjIcon");
        RectEditor = WJUtils.FindComponent<RectTransform>(gameObject, "Editor");
        Line_Track = WJUtils.FindComponent<LineRenderer>(gameObject, "Line_Track");
        RectTrack = WJUtils.FindComponent<RectTransform>(gameObject, "Track");
        TrackContent = WJUtils.FindComponent<RectTransform>(gameObject, "TrackContent");
        sTrackModel = WJUtils.FindComponent<EditorTrackModel>(gameObject, "TrackModel");
        Editor_Fixation = WJUtils.FindComponent<EditFixation>(gameObject, "Editor_Fixation");
        // The fixation handles report every drag to OnChangeSize as position, scale and angle.
        Editor_Fixation.Event_DragSize += OnChangeSize;

        // The callback wires the panel's events to this piece, so each panel edit lands in the
        // matching handler below.
        sEditorLis = PanelManager.Create<EditorLis>("UI/Prefab/Edit/EditorLis", gameObject, (panel) => {
            panel.EditorTypr = EditMapEditor.TagerType.SolidObj;
            panel.ED_Centered += OnClickCentered;
            panel.ED_Mirroring += OnClickMirroring;
            panel.ED_ChangeRectObj_01 += OnChangeAngles01;
            panel.ED_ChangeTime += RotateTime;
            panel.ED_ChangedSpeed += MoveSpeed;
            panel.ED_ChangeDirection += RotateDirection;

        });
        // SetRotate and SetMove live inside the panel created above; ClickNewTexture shows each
        // one only for its own attribute.
        mSetRotate = WJUtils.FindComponent<RectTransform>(sEditorLis.gameObject, "SetRotate");
        mSetMove = WJUtils.FindComponent<RectTransform>(sEditorLis.gameObject, "SetMove");

    }
  
    /// <summary>
    /// Keeps y and zeroes x, then reseeds Editor_Fixation so its handles match the icon; for
    /// example (120, 40) becomes (0, 40).
    /// </summary>
    void OnClickCentered()
    {
        ObjIcon.anchoredPosition = new Vector2(0, ObjIcon.anchoredPosition.y);
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.localScale, ObjIcon.localEulerAngles.z);
    }

    /// <summary>
    /// Negates x about the parent's centre, so (120, 40) becomes (-120, 40), and then reseeds
    /// Editor_Fixation.
    /// </summary>
    void OnClickMirroring()
    {
        ObjIcon.anchoredPosition = new Vector2(ObjIcon.anchoredPosition.x * -1, ObjIcon.anchoredPosition.y);
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.localScale, ObjIcon.localEulerAngles.z);
    }


    /// <summary>
    /// Applies position p1, scale p2 and angle p3 from the handles and echoes the angle into the
    /// panel input. Setting the texture tiling to the scale repeats the texture instead of
    /// stretching it: a scale of (2, 3) tiles it twice across and three times up.
    /// </summary>
    void OnChangeSize(Vector2 p1,Vector2 p2,float p3)
    {
        ObjIcon.anchoredPosition = p1;
        ObjIcon.localScale = p2;
        ObjIcon.localEulerAngles = new Vector3(0,0, p3);
        sEditorLis.ChangeInput01(p3);
        sImageDrawBase.material.mainTextureScale = ObjIcon.localScale;

    }
    /// <summary>
    /// The scale is passed as a Vector2, so the fixation gets x and y only.
    /// </summary>
    void OnChangeAngles01(float angles)
    {
        ObjIcon.localEulerAngles = new Vector3(0, 0, angles);
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, new Vector2(ObjIcon.localScale.x, ObjIcon.localScale.y), angles);
    }

    void Start()
    {
        // A piece added from the palette has only its type set; a loaded one has its draw
        // component already.
        if (sImageDrawBase == null)
        {
            SetTypeAndAttribute(eObjType, eAttributeType);
        }
    }
    /// <summary>
    /// ChangeType ends by applying the stored eAttributeType; the second call then applies
    /// attributeType, and that one stays in effect.
    /// </summary>
    public void SetTypeAndAttribute(ObjType type, AttributeType attributeType)
    {
        ChangeType(type);
        ClickNewTexture(attributeType);
    }
    /// <summary>
    /// Removes the previous draw component and collider so that ObjIcon carries the pair for the
    /// new shape; Destroy takes effect at the end of the frame.
    /// </summary>
    void ChangeType(ObjType type)
    {
        eObjType = type;
        if (sImageDrawBase != null)
        {
            Destroy(sImageDrawBase);
            sImageDrawBase = null;
        }
        if(cCollider!=null)
        {
            Destroy(cCollider);
            sImageDrawBase = null;
        }
        switch (eObjType)
        {
            case ObjType.Circle:
                sImageDrawBase = ObjIcon.gameObject.AddComponent<CircleImageDraw>();
                cCollider = ObjIcon.gameObject.AddComponent<CircleCollider2D>();
                // Only the circle sets IsEqual to true; the other two shapes set it to false.
                Editor_Fixation.IsEqual = true;
                break;
            case ObjType.Triangle:
                sImageDrawBase = ObjIcon.gameObject.AddComponent<TriangleImgaeDraw>();
                PolygonCollider2D col = ObjIcon.gameObject.AddComponent<PolygonCollider2D>();
                cCollider = col;
                // Points are in local space on a unit box from -0.5 to 0.5: apex at top centre and
                // base across the bottom, so the collider scales with ObjIcon.localScale like the
                // drawn triangle.
                Vector2[] colliderArray = new Vector2[]
                {
                  new Vector2(0, 0.5f),
                  new Vector2(0.5f, -0.5f),
                  new Vector2(-0.5f, -0.5f)

                };
                // A single path replaced by these three points overrides the polygon the collider
                // starts with.
                col.pathCount = 1;
                col.SetPath(0, colliderArray);
                Editor_Fixation.IsEqual = false;

                break;
            case ObjType.Rectangle:
                Editor_Fixation.IsEqual = false;
                sImageDrawBase = ObjIcon.gameObject.AddComponent<ImageDrawBase>();
                cCollider = ObjIcon.gameObject.AddComponent<BoxCollider2D>();
                break;
            default:
                break;
        }

        // Added once and kept across shape changes, so its settings are applied only the first
        // time.
        if (sRawImageMove == null)
        {
            sRawImageMove = ObjIcon.gameObject.AddComponent<RawImageMove>();
            sRawImageMove.VerticalSpeed = 0;
            sRawImageMove.NeedMoveUV = true;
            sRawImageMove.NeedSelfAdaption = true; 
        }

        // btn_select gets its Button and listener on the first call only, so one click selects
        // once however often the shape changes.
        GameObject select = WJUtils.FindComponent<RectTransform>(gameObject, "btn_select").gameObject;
        if (select.GetComponent<Button>() == null)
        {
            Button btn_select = select.AddComponent<Button>();
            btn_select.onClick.AddListener(OnClickSelect);
        }

        // This needs sImageDrawBase from the switch above, because ClickNewTexture calls
        // UpdateTexture on it.
        ClickNewTexture(eAttributeType);

    }


    /// <summary>
    /// Maps the attribute to a texture key and matching panels. UnableDraw has no case and keeps
    /// the initial "component" key, while Component maps to "muwen".
    /// </summary>
    void ClickNewTexture(AttributeType type)
    {
        string pathKey = "component";
        eAttributeType = type;
        mSetRotate.gameObject.SetActive(eAttributeType == AttributeType.FixedRotation);
        mSetMove.gameObject.SetActive(eAttributeType == AttributeType.Move);
        // The seesaw marker shows for the seesaw alone.
        WJUtils.FindComponent<RectTransform>(gameObject, "sp_gravity").gameObject.SetActive(false);

        // The path object is made only when none exists, and it is seeded from mLis_Position, so
        // points loaded before this call appear on it.
        if (eAttributeType == AttributeType.Move)
        {
            if (MoveLine == null)
            {
                GameObject LineModel = Common.InstantiateDump("UI/Prefab/Edit/Edit_Tips",gameObject);
                MoveLine = LineModel.gameObject.GetComponent<EditTips>();
                MoveLine.isTestLine = true;
                MoveLine.LoadLineJson(mLis_Position);
                MoveLine.Editor.gameObject.SetActive(false);
            }
        }
        else if(MoveLine!=null)
        {
            // Leaving Move removes the path object, so ToJson writes an empty vec field from then
            // on.
            UnityEngine.Object.Destroy(MoveLine.gameObject);
        }


        switch (eAttributeType)
        {
            case AttributeType.Component:
                pathKey = "muwen";
                break;
            case AttributeType.Gravity:
                pathKey = "gravity";
                break;
            case AttributeType.Seesaw:
                pathKey = "seesaw";
                WJUtils.FindComponent<RectTransform>(gameObject, "sp_gravity").gameObject.SetActive(true);
                break;
            case AttributeType.FixedRotation:
                pathKey = "rotate";
                break;
            case AttributeType.Move:
                pathKey = "move";
                break;
            case AttributeType.Pitfall:
                pathKey = "pitfall";
                break;
            case AttributeType.Spring:
                pathKey = "spring";
                break;
            default:
                break;
        }
        TextureName = pathKey;
        sImageDrawBase.UpdateTexture(pathKey);

    }

    void RotateDirection(int arg0)
    {
        fRotate_Directio = arg0;
    }

    void RotateTime(float arg0)
    {
        fRotate_Time = arg0;
    }

    void MoveSpeed(float arg0)
    {
        fMove_Speed = arg0;
    }

    void DestroyLine()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    private void OnClickSelect()
    {
        if (EveneBtnSelect != null)
        {
            EveneBtnSelect();
        }
    }

    /// <summary>
    /// Rebuilds the line from the track points in list order, setting positionCount first so every
    /// SetPosition index is valid; nothing is redrawn while IsOpenRigidbody is true.
    /// </summary>
    void OnEditTrack()
    {
        if (!IsOpenRigidbody)
        {
            Line_Track.positionCount = Lis_TrackModel.Count;
            for (int i = 0; i < Lis_TrackModel.Count; i++)
            {
                Line_Track.SetPosition(i, Lis_TrackModel[i].TrackPos);
            }
        }
    }
    /// <summary>
    /// index must be within the list. Later points are shifted down before removal: removing 1 from
    /// indexes 0,1,2,3 leaves 0,1,2. The line is redrawn only while points remain.
    /// </summary>
    void OnDestroyTrack(int index,Vector2 pos)
    {
        for(int i=0;i< Lis_TrackModel.Count;i++)
        {
            if(i>index)
            {
                Lis_TrackModel[i].TrackIndex -= 1;
            }
        }
        Lis_TrackModel.RemoveAt(index);
        if(Lis_TrackModel.Count!=0)
        OnEditTrack();
    }

    /// <summary>
    /// Any exception from the lookup or from ToString, such as a missing key, yields catchKey
    /// instead.
    /// </summary>
    string TryGetData(LitJson.JsonData Json_LineData, string key, string catchKey = "")
    {
        try
        {
            return Json_LineData[key].ToString();
        }
        catch (Exception)
        {
            return catchKey;
        }
    }
    /// <summary>
    /// Fields are parsed first, and the path points are filled before SetTypeAndAttribute so that a
    /// Move piece's path object loads them. The transform is set after the shape components exist.
    /// Missing type, functiontype, size or pos fields make int.Parse or float.Parse throw.
    /// </summary>
    public void LoadJson(LitJson.JsonData Json_LineData)
    {
        string texture= TryGetData(Json_LineData, "texture");
        eObjType = (ObjType)int.Parse(TryGetData(Json_LineData, "type"));
        string[] splitSize= TryGetData(Json_LineData, "size").Split('|');
        string[] splitPos = TryGetData(Json_LineData, "pos").Split('|');
        float rotate= float.Parse(TryGetData(Json_LineData, "rotate", "0"));
        int.Parse(TryGetData(Json_LineData, "rigidbody", "0"));
        int.Parse(TryGetData(Json_LineData, "loop", "0"));
        eAttributeType = (AttributeType)int.Parse(TryGetData(Json_LineData, "functiontype"));
        fRotate_Directio = int.Parse(TryGetData(Json_LineData, "rot_directio", "1"));
        fRotate_Time = float.Parse(TryGetData(Json_LineData, "rot_time", "1"));
        fMove_Speed = float.Parse(TryGetData(Json_LineData, "move_speed", "1"));

        // Values are read in pairs: "1|2|3|4" gives (1,2) and (3,4). With "1|2|3", the loop stops
        // at i = 2 and the 3 is dropped, and an empty field adds nothing. Points are appended to
        // any already in the list.
        string[] lineposstr = TryGetData(Json_LineData, "vec").Split('|');
        for (var i = 0; i < lineposstr.Length - 1; i++)
        {
            float x = float.Parse(lineposstr[i]);
            i++;
            float y = float.Parse(lineposstr[i]);

            mLis_Position.Add(new Vector2(x, y));
        }
        sEditorLis.UpdateLabelDirection(fRotate_Directio.ToString());
        sEditorLis.UpdateLabelTime(fRotate_Time.ToString());
        sEditorLis.UpdateLabelSpeed(fMove_Speed.ToString());
        TextureName = texture;
        // This replaces the TextureName just read with the key of the loaded attribute.
        SetTypeAndAttribute(eObjType, eAttributeType);
        ObjIcon.anchoredPosition = new Vector2(float.Parse(splitPos[0]), float.Parse(splitPos[1]));
        ObjIcon.localScale = new Vector3(float.Parse(splitSize[0]), float.Parse(splitSize[1]), 1);
        ObjIcon.localEulerAngles= new Vector3(0, 0, rotate);
        // The fixation handles and the panel's angle input are reseeded from the restored
        // transform.
        Editor_Fixation.SetSizeStart(ObjIcon.anchoredPosition, ObjIcon.localScale, ObjIcon.localEulerAngles.z);
        sEditorLis.ChangeInput01(ObjIcon.localEulerAngles.z);
    }

    /// <summary>
    /// Builds the body of a JSON object without outer braces; the caller wraps it. The bare numbers
    /// are written with a dot whatever the culture, so the JSON stays valid.
    /// </summary>
    public string ToJson()
    {
        string Text = "\"name\":\"Edit_SolidObj\"," +
          "\"texture\":\"" + TextureName + "\"," +
          "\"functiontype\":" + (int)eAttributeType + "," +
          "\"type\":" + (int)eObjType + "," +
          "\"rigidbody\":" + (IsOpenRigidbody?1:0) +","+
          "\"loop\":" + (IsLoop ? 1 : 0) + "," +
          "\"rot_directio\":" + fRotate_Directio + "," +
          "\"rot_time\":" + fRotate_Time.ToString(CultureInfo.InvariantCulture) + "," +
          "\"move_speed\":" + fMove_Speed.ToString(CultureInfo.InvariantCulture) + ",";
        string MoveLineJson=string.Empty;
        // Without a path object, vec is written empty, and LoadJson then adds no points.
        if(MoveLine!=null)
        {
            MoveLineJson = MoveLine.LineToJson();
        }
        Text += "\"vec\":\"" + MoveLineJson + "\",";

        // Size and pos are quoted pairs joined by '|', matching the Split in LoadJson; a scale of
        // (2, 3) is written as "2|3".
        Text = Text + 
          "\"size\":\"" + ObjIcon.transform.localScale.x + "|" + ObjIcon.transform.localScale.y + "\"," +
          "\"pos\":\"" + ObjIcon.anchoredPosition.x + "|" + ObjIcon.anchoredPosition.y + "\"," +
          "\"rotate\":\"" + ObjIcon.localEulerAngles.z + "\"";
        return Text;
    }


}
