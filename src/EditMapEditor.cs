/*
 * Places, edits and saves the objects of a game level on a UI canvas. Each placed object is
 * tracked as a TagerData entry that pairs its editor component with a row in a side list. Toolbar
 * buttons wired in SuperOnAwake reach Instantiate methods, which spawn a prefab under EditParent,
 * clone TagerModel into ObjContent, take a free index from getTagerIndex, hook select, delete and
 * copy to that index, and select the new entry. On start the stored level text is rebuilt node by
 * node through CreatePrefabForJson; if nothing is stored, a Pig and a FallCoin object are placed
 * instead. GetJson writes Lis_TagerData back in list order. Saving opens a preview, then timed
 * Invoke calls capture images, write the files and fire OnClickSaveOver.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;
using System.IO;
using Spine.Unity;

/// <summary>
/// Works through the SuperOnAwake and SuperOnStart hooks of EffectWidget. The creator must set
/// mMapTemplate, MapConfig and MapBrief before SuperOnStart runs, because it reads all three at
/// once to load the level file. Every list lookup here is by TagerIndex, never by list position.
/// </summary>
public class EditMapEditor : EffectWidget
{
    /// <summary>
    /// Supplies MapIndex for the title text and key for file names. Both the level text and the PNG
    /// are named "level_" followed by key, so two templates with the same key share the same files.
    /// </summary>
    public MapTemplate mMapTemplate;
    /// <summary>
    /// Raised by OnClickCloseAgain. While it is null, both close paths do nothing, and the Adaptive
    /// object is not hidden either.
    /// </summary>
    public ED_Void Event_CloseMapEditor;
    /// <summary>
    /// Location handed to ResourceManager.LoadFile and CreateFile, together with the name "level_"
    /// plus the template key. An empty result from LoadFile makes SuperOnStart build the default
    /// objects instead.
    /// </summary>
    public string MapConfig = string.Empty;
    /// <summary>
    /// Folder for the thumbnail written by Snapshoot. The path is built by plain concatenation, so
    /// a key of 7 gives MapBrief + "/level_7.png"; this value should therefore not end with a
    /// slash.
    /// </summary>
    public string MapBrief = string.Empty;

    private string SpinePath = string.Empty;

    /// <summary>
    /// Holds every placed object in creation or load order, and that order is also the order
    /// GetJson writes. TagerIndex values in it stay distinct, because getTagerIndex only hands out
    /// indices that no entry holds.
    /// </summary>
    private List<TagerData> Lis_TagerData = new List<TagerData>();
    /// <summary>
    /// True while ListPanel sits at x = 0. OnClickShowOrHideSelf reads it to pick the tween target
    /// and then flips it.
    /// </summary>
    private bool isShow = true;


    /// <summary>
    /// Canvas parent under which every editable prefab is instantiated. Draw order among those
    /// prefabs follows their sibling order here.
    /// </summary>
    private RectTransform EditParent;
    /// <summary>
    /// Template list row. It is cloned for every object and the clone is activated, so the template
    /// itself can stay inactive. It needs a Button, plus "Name" and "Select" children.
    /// </summary>
    private RectTransform TagerModel;
    /// <summary>
    /// Parent of the cloned list rows. Rows are only added and destroyed, never reordered.
    /// </summary>
    private RectTransform ObjContent;
    /// <summary>
    /// Side panel that OnClickShowOrHideSelf slides horizontally by its own width.
    /// </summary>
    private RectTransform ListPanel;

    private RectTransform An_Spine;
    private RectTransform CloseTips;
    /// <summary>
    /// Found on the parent object, not under this widget. CopyThisTool hides it during preview, and
    /// OnEndPreview restores it only if it was active.
    /// </summary>
    private GameObject Adaptive;
    private RectTransform Drag_ball;
    private Image Level_ball;
    #region 定义数据
    /// <summary>
    /// Binds one placed object to its list row. Each constructor fills exactly one component field
    /// and sets eTagerType to match it, leaving every other component field null. Every switch in
    /// the editor trusts that pairing, so a new object type needs a constructor here plus a case in
    /// each switch.
    /// </summary>
    private class TagerData
    {
        /// <summary>
        /// Identity used by every select, copy and delete callback. The callbacks capture the
        /// TagerData object and read this field when they fire, rather than capturing the number at
        /// wiring time.
        /// </summary>
        public int TagerIndex;
        /// <summary>
        /// Selects which single component field below is populated, and which case each switch
        /// takes.
        /// </summary>
        public TagerType eTagerType;
        public EditFix sFix;
        public EditPig sEditPig;
        public EditFallCoin sEditFallCoin;
        public EditRubber sEditRubber;
        public EditAntigravity sEditAntigravity;
        public EditMountPoint sEditMountPoint;
        public EditConveyor sEditConveyor;
        public EditRocket sEditRocket;
        public EditAirFan sEditAirFan;
        public EditPortal sEditPortal;
        public EditPrefab sEditPrefab;
        public EditSpine sEditSpine;
        public EditImage sEditImage;
        public EditTips sEditTips;
        public EditTipsArc sEditTipsArc;
        public EditTipsText sEditTipsText;
        public EditTipsPen sEditTipsPen;
        public EditNoDraw sEditNoDraw;
        public EditDrawLine sEditDrawLine;
        public EditSolidObj sEditSolidObj;
        public EditTrajectory sEditTrajectory;
        /// <summary>
        /// The cloned list row. DestroyLine destroys it separately from the scene object.
        /// </summary>
        public RectTransform TagerObj;
        /// <summary>
        /// Highlight child of the row, switched on and off by SetEditShowHide in step with the
        /// component's IsSelect.
        /// </summary>
        public RectTransform Rect_Select;
        //-----------------------
        public TagerData(int index, RectTransform tager, EditPrefab prefab)
        {
            TagerIndex = index;
            eTagerType = TagerType.Prefab;
            sEditPrefab = prefab;
            TagerObj = tager;
            // The row label is built from the index and a type word. Later constructors add "- "
            // between them, so index 4 of a line reads "4- 线", while the Spine constructor shows
            // no index at all.
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = TagerIndex + "预制";
            // Requires the row to have a "Select" child. SetEditShowHide dereferences this field
            // for every entry, so a row without one cannot be selected or deselected.
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditSpine spine)
        {
            TagerIndex = index;
            eTagerType = TagerType.Spine;
            sEditSpine = spine;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = "Spine";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditTipsPen line)
        {
            TagerIndex = index;
            eTagerType = TagerType.TipsPen;
            sEditTipsPen = line;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 笔提示";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditTipsText line)
        {
            TagerIndex = index;
            eTagerType = TagerType.TipsText;
            sEditTipsText = line;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 文字提示";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditTipsArc line)
        {
            TagerIndex = index;
            eTagerType = TagerType.TipsArc;
            sEditTipsArc = line;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 引导提示";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditTips line)
        {
            TagerIndex = index;
            eTagerType = TagerType.Tips;
            sEditTips = line;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 引导提示";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditNoDraw line)
        {
            TagerIndex = index;
            eTagerType = TagerType.NoDraw;
            sEditNoDraw = line;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 禁止画线";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditImage line)
        {
            TagerIndex = index;
            eTagerType = TagerType.Image;
            sEditImage = line;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 图片";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditDrawLine line)
        {
            TagerIndex = index;
            eTagerType = TagerType.Line;
            sEditDrawLine = line;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 线";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditSolidObj obj)
        {
            TagerIndex = index;
            eTagerType = TagerType.SolidObj;
            sEditSolidObj = obj;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 特殊物体";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditTrajectory obj)
        {
            TagerIndex = index;
            eTagerType = TagerType.Trajectory;
            sEditTrajectory = obj;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 弧线";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditPortal obj)
        {
            TagerIndex = index;
            eTagerType = TagerType.Portal;
            sEditPortal = obj;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 传送门";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditAirFan obj)
        {
            TagerIndex = index;
            eTagerType = TagerType.AirFan;
            sEditAirFan = obj;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 风扇";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditRocket obj)
        {
            TagerIndex = index;
            eTagerType = TagerType.Rocket;
            sEditRocket = obj;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 火箭";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditConveyor obj)
        {
            TagerIndex = index;
            eTagerType = TagerType.Conveyor;
            sEditConveyor = obj;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 传送门";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }

        public TagerData(int index, RectTransform tager, EditMountPoint obj)
        {
            TagerIndex = index;
            eTagerType = TagerType.MountPoint;
            sEditMountPoint = obj;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 传送门";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditAntigravity obj)
        {
            TagerIndex = index;
            eTagerType = TagerType.Antigravity;
            sEditAntigravity = obj;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 反重力";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditRubber obj)
        {
            TagerIndex = index;
            eTagerType = TagerType.Rubber;
            sEditRubber = obj;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = index + "- 弹簧";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }

        public TagerData(int index, RectTransform tager, EditFallCoin prefab)
        {
            TagerIndex = index;
            eTagerType = TagerType.FallCoin;
            sEditFallCoin = prefab;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = TagerIndex + "- 金币堆";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditPig prefab)
        {
            TagerIndex = index;
            eTagerType = TagerType.Pig;
            sEditPig = prefab;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = TagerIndex + "- 存钱罐";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditFix prefab)
        {
            TagerIndex = index;
            eTagerType = TagerType.Fix;
            sFix = prefab;
            TagerObj = tager;
            WJUtils.FindComponent<Text>(tager.gameObject, "Name").text = TagerIndex + "- 固定块";
            Rect_Select = WJUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }

    }
    /// <summary>
    /// Stored in TagerData.eTagerType. CopyThisObject, DestroyLine, SetEditShowHide and GetJson
    /// each switch on it; a value that has no case in one of them makes that method skip the
    /// object's component.
    /// </summary>
    public enum TagerType
    {
        Line, Trajectory, SolidObj, Spine, Ball, Image, NoDraw, Tips, TipsArc, TipsText, TipsPen, Prefab, Portal, AirFan, Rocket, Conveyor, MountPoint, Antigravity, Rubber,
        FallCoin, //金币堆
        Pig,//存钱罐
        Fix,//固定块
    }
    #endregion

    /// <summary>
    /// Caches child objects by name and wires every button. It must run before any Instantiate
    /// method, since those use EditParent, TagerModel and ObjContent. Each named child must exist
    /// in the prefab for the chained calls to succeed.
    /// </summary>
    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
        EditParent = WJUtils.FindComponent<RectTransform>(gameObject, "EditParent");
        TagerModel = WJUtils.FindComponent<RectTransform>(gameObject, "TagerModel");
        ObjContent = WJUtils.FindComponent<RectTransform>(gameObject, "ObjContent");
        ListPanel = WJUtils.FindComponent<RectTransform>(gameObject, "ListPanel");
        An_Spine = WJUtils.FindComponent<RectTransform>(gameObject, "An_Spine");
        CloseTips = WJUtils.FindComponent<RectTransform>(gameObject, "CloseTips");
        // Adaptive lives beside this widget under the same parent, so the lookup starts from
        // transform.parent.
        Adaptive = WJUtils.FindComponent<RectTransform>(transform.parent.gameObject, "Adaptive").gameObject;

        // The confirmation box stays hidden until OnClickClose. Its two buttons, wired next,
        // either save and then close, or close without saving.
        CloseTips.gameObject.SetActive(false);
        WJUtils.FindComponent<Button>(gameObject, "SaveAgain").onClick.AddListener(OnClickSaveAgain);
        WJUtils.FindComponent<Button>(gameObject, "Close").onClick.AddListener(OnClickCloseAgain);

        mEdit = WJUtils.FindComponent<RectTransform>(gameObject, "Edit");
        mSnapshoot = WJUtils.FindComponent<RawImage>(gameObject, "Snapshoot");

        mSetLengthPanel = WJUtils.FindComponent<RectTransform>(gameObject, "length");
        sStar = WJUtils.FindComponent<InputField>(gameObject, "sStar");
        // Parses the typed value only when editing ends, not on each keystroke.
        sStar.onEndEdit.AddListener(OnEndEditsStar);


        WJUtils.FindComponent<Button>(gameObject, "Btn_ShowPanel").onClick.AddListener(OnClickShowOrHideSelf);
        WJUtils.FindComponent<Button>(gameObject, "Btn_SetLength").onClick.AddListener(OnClickSetLength);

        // Each lambda passes a fixed enum value. OnClickAddObj turns fixation_NN into the prefab
        // name Edit_FixNN.
        WJUtils.FindComponent<Button>(gameObject, "fixation_01").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_01); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_02").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_02); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_03").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_03); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_04").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_04); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_05").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_05); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_06").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_06); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_07").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_07); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_08").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_08); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_09").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_09); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_10").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_10); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_11").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_11); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_12").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_12); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_13").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_13); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_14").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_14); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_15").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_15); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_16").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_16); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_17").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_17); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_18").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_18); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_19").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_19); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_20").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_20); });
        WJUtils.FindComponent<Button>(gameObject, "fixation_21").onClick.AddListener(() => { OnClickAddObj(AddBtnType.fixation_21); });


        // These three are the only other_ values that OnClickAddObj handles: other_05 makes text
        // tips, other_06 makes tips, and other_10 makes pen tips.
        WJUtils.FindComponent<Button>(gameObject, "other_05").onClick.AddListener(() => { OnClickAddObj(AddBtnType.other_05); });
        WJUtils.FindComponent<Button>(gameObject, "other_06").onClick.AddListener(() => { OnClickAddObj(AddBtnType.other_06); });
        WJUtils.FindComponent<Button>(gameObject, "other_10").onClick.AddListener(() => { OnClickAddObj(AddBtnType.other_10); });
        // add_NN buttons call OnClickNN directly, and each of those calls the matching
        // InstantiateNN and discards its result.
        WJUtils.FindComponent<Button>(gameObject, "add_01").onClick.AddListener(OnClick01);
        WJUtils.FindComponent<Button>(gameObject, "add_02").onClick.AddListener(OnClick02);
        WJUtils.FindComponent<Button>(gameObject, "add_03").onClick.AddListener(OnClick03);
        WJUtils.FindComponent<Button>(gameObject, "add_04").onClick.AddListener(OnClick04);
        WJUtils.FindComponent<Button>(gameObject, "add_05").onClick.AddListener(OnClick05);
        WJUtils.FindComponent<Button>(gameObject, "add_06").onClick.AddListener(OnClick06);
        WJUtils.FindComponent<Button>(gameObject, "add_07").onClick.AddListener(OnClick07);
        WJUtils.FindComponent<Button>(gameObject, "add_08").onClick.AddListener(OnClick08);
        WJUtils.FindComponent<Button>(gameObject, "add_09").onClick.AddListener(OnClick09);
        WJUtils.FindComponent<Button>(gameObject, "add_10").onClick.AddListener(OnClick10);
        WJUtils.FindComponent<Button>(gameObject, "add_11").onClick.AddListener(OnClick11);
        WJUtils.FindComponent<Button>(gameObject, "add_12").onClick.AddListener(OnClick12);
        WJUtils.FindComponent<Button>(gameObject, "add_13").onClick.AddListener(OnClick13);
        WJUtils.FindComponent<Button>(gameObject, "add_14").onClick.AddListener(OnClick14);
        WJUtils.FindComponent<Button>(gameObject, "add_15").onClick.AddListener(OnClick15);
        WJUtils.FindComponent<Button>(gameObject, "add_16").onClick.AddListener(OnClick16);
        WJUtils.FindComponent<Button>(gameObject, "add_17").onClick.AddListener(OnClick17);
        WJUtils.FindComponent<Button>(gameObject, "add_18").onClick.AddListener(OnClick18);
        WJUtils.FindComponent<Button>(gameObject, "add_19").onClick.AddListener(OnClick19);
        WJUtils.FindComponent<Button>(gameObject, "add_spine").onClick.AddListener(OnClickSpine);


        // Preview without saving: CopyThisTool(false) passes IsSave = false to the preview panel.
        WJUtils.FindComponent<Button>(gameObject, "Btn_Preview").onClick.AddListener(CopyThis);
        WJUtils.FindComponent<Button>(gameObject, "Btn_Save").onClick.AddListener(OnClickSave);

        WJUtils.FindComponent<Button>(gameObject, "Btn_close").onClick.AddListener(OnClickClose);
        WJUtils.FindComponent<Button>(gameObject, "Btn_Adaptive").onClick.AddListener(OnClickAdaptive);

        // Clicking the shared background deselects every object through the -999 value that
        // SelectTager treats specially.
        WJUtils.FindComponent<Button>(transform.parent.gameObject, "BackGround").onClick.AddListener(OnClickNoSelect);



        WJUtils.FindComponent<Button>(gameObject, "btn_solid").onClick.AddListener(() => { OnClickChangeList("btn_solid"); });
        WJUtils.FindComponent<Button>(gameObject, "btn_other").onClick.AddListener(() => { OnClickChangeList("btn_other"); });
        WJUtils.FindComponent<Button>(gameObject, "Btn_Guide").onClick.AddListener(OnClickGuide);

        // Hiding OtherScroll at start makes the solid list the visible tab until OnClickChangeList
        // switches it.
        WJUtils.FindComponent<RectTransform>(gameObject, "OtherScroll").gameObject.SetActive(false);

        mSetLengthPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Fills the title from the map number, then loads the stored level text or creates the default
    /// objects. It relies on SuperOnAwake having cached EditParent, TagerModel and ObjContent.
    /// </summary>
    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        // Common.GetString formats the text keyed "@1009" with MapIndex.
        WJUtils.FindComponent<Text>(gameObject, "tx_level").text = Common.GetString("@1009", mMapTemplate.MapIndex);
        WJUtils.FindComponent<RawImage>(gameObject, "MapSketch");

        Texture2D tex = new Texture2D(100, 100);
        // Reads the file "level_" + key from MapConfig; for key 12 that is "level_12".
        string MapData = ResourceManager.LoadFile(MapConfig, "level_" + mMapTemplate.key);
        // A new map gets a Pig and then a FallCoin, which receive indices 0 and 1. Both move
        // themselves to first sibling, so FallCoin, created second, ends up drawn behind Pig.
        // FallCoin is also the entry left selected.
        if (MapData == string.Empty || MapData == null)
        {
            Instantiate21();
            Instantiate20();
        }
        else {
            // The return value is not checked here, because this branch already knows the text is
            // non-empty.
            LoadJson(MapData);
        }
    }
    /// <summary>
    /// Slides the side list out to x = sizeDelta.x, or back to x = 0, over 0.3 seconds. For a panel
    /// 300 wide, the first click tweens x from 0 to 300 and the next click tweens it back.
    /// </summary>
    private void OnClickShowOrHideSelf()
    {
        if (isShow)
        {
            // DOTween.To reads the current x through the getter and writes each step through the
            // setter. The setter forces y to 0, so any vertical offset is lost while the tween
            // runs.
            DOTween.To(() =>
            {
                return ListPanel.anchoredPosition.x;
            }, (a) =>
            {
                ListPanel.anchoredPosition = new Vector2(a, 0);
            }, ListPanel.sizeDelta.x, 0.3f);
        }
        else
        {
            DOTween.To(() =>
            {
                return ListPanel.anchoredPosition.x;
            }, (a) =>
            {
                ListPanel.anchoredPosition = new Vector2(a, 0);
            }, 0, 0.3f);
        }
        // The flag flips as soon as the tween starts, not when it finishes.
        isShow = !isShow;
    }
    private RectTransform mSetLengthPanel;
    private InputField sStar;
    /// <summary>
    /// Shows or hides the length input panel. The value typed there is kept in slength.
    /// </summary>
    private void OnClickSetLength()
    {
        mSetLengthPanel.gameObject.SetActive(!mSetLengthPanel.gameObject.activeSelf);
    }
    /// <summary>
    /// Saved as the "three" field of the Edit_Length node and restored by LengthLoadJson.
    /// </summary>
    float slength;
    private void OnEndEditsStar(string str)
    {
        // float.TryParse writes 0 on failure, so clearing the field or typing text sets slength to
        // 0 rather than keeping the previous value.
        float.TryParse(str, out slength);
    }
    #region 添加对象
    /// <summary>
    /// Only fixation_01 to fixation_21, other_05, other_06 and other_10 have cases in
    /// OnClickAddObj; passing any other value does nothing.
    /// </summary>
    private enum AddBtnType
    {
        fixation_01, fixation_02, fixation_03, fixation_04, fixation_05, fixation_06, fixation_07, fixation_08, fixation_09, fixation_10,
        fixation_11, fixation_12, fixation_13, fixation_14, fixation_15, fixation_16, fixation_17, fixation_18, fixation_19, fixation_20,
        fixation_21,
        solid_00_01, solid_00_02, solid_00_03, solid_00_04, solid_00_05, solid_00_06, solid_00_07,
        solid_01_01, solid_01_02, solid_01_03, solid_01_04, solid_01_05, solid_01_06, solid_01_07,
        solid_02_01, solid_02_02, solid_02_03, solid_02_04, solid_02_05, solid_02_06, solid_02_07,
        solid_03_01,
        other_00, other_01, other_02, other_03, other_04, other_05, other_06, other_07, other_08, other_09,
        other_10, other_11, other_12, other_13, other_14, other_15, other_16,
    }
    /// <summary>
    /// Maps toolbar values to creators. Fixed blocks take their prefab name from the enum number,
    /// so fixation_07 loads "UI/Prefab/Edit/Edit_Fix07".
    /// </summary>
    private void OnClickAddObj(AddBtnType type)
    {
        switch (type)
        {
            case AddBtnType.fixation_01: InstantiateFix("Edit_Fix01"); break;
            case AddBtnType.fixation_02: InstantiateFix("Edit_Fix02"); break;
            case AddBtnType.fixation_03: InstantiateFix("Edit_Fix03"); break;
            case AddBtnType.fixation_04: InstantiateFix("Edit_Fix04"); break;
            case AddBtnType.fixation_05: InstantiateFix("Edit_Fix05"); break;
            case AddBtnType.fixation_06: InstantiateFix("Edit_Fix06"); break;
            case AddBtnType.fixation_07: InstantiateFix("Edit_Fix07"); break;
            case AddBtnType.fixation_08: InstantiateFix("Edit_Fix08"); break;
            case AddBtnType.fixation_09: InstantiateFix("Edit_Fix09"); break;
            case AddBtnType.fixation_10: InstantiateFix("Edit_Fix10"); break;
            case AddBtnType.fixation_11: InstantiateFix("Edit_Fix11"); break;
            case AddBtnType.fixation_12: InstantiateFix("Edit_Fix12"); break;
            case AddBtnType.fixation_13: InstantiateFix("Edit_Fix13"); break;
            case AddBtnType.fixation_14: InstantiateFix("Edit_Fix14"); break;
            case AddBtnType.fixation_15: InstantiateFix("Edit_Fix15"); break;
            case AddBtnType.fixation_16: InstantiateFix("Edit_Fix16"); break;
            case AddBtnType.fixation_17: InstantiateFix("Edit_Fix17"); break;
            case AddBtnType.fixation_18: InstantiateFix("Edit_Fix18"); break;
            case AddBtnType.fixation_19: InstantiateFix("Edit_Fix19"); break;
            case AddBtnType.fixation_20: InstantiateFix("Edit_Fix20"); break;
            case AddBtnType.fixation_21: InstantiateFix("Edit_Fix21"); break;
            case AddBtnType.other_05: Instantiate11(); break;
            case AddBtnType.other_06: Instantiate08(); break;
            case AddBtnType.other_10: Instantiate12(); break;

        }
    }
    private void OnClickSpine()
    {
        InstantiateSpine();
    }
    /// <summary>
    /// Shows the pattern every creator follows: spawn the prefab, clone a list row, reserve an
    /// index, build TagerData, then wire the callbacks, add the entry and select it. The index must
    /// be taken before the entry is added, or getTagerIndex could return a value that is already in
    /// use.
    /// </summary>
    private EditSpine InstantiateSpine()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_Spine", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditSpine script = tager.gameObject.GetComponent<EditSpine>();

        // getTagerIndex is called before this entry joins the list, so the index returned is one
        // no existing entry holds.
        int index = getTagerIndex();
        // The row is named after its index, for example "3". Several later creators skip this
        // step, so their rows keep the default clone name.
        newTager.name = index + "";

        TagerData data = new TagerData(index, newTager, script);
        // Lets a click on the object in the canvas select it in the same way as a click on its
        // list row.
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };

        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });
        // The Spine prefab has both a "DestroySelf" and a "DestroyLine" button; both remove the
        // whole entry.
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroySelf").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });
        // The entry is added before SelectTager runs, because SelectTager only visits entries
        // already in the list. Selecting it then deselects every other entry.
        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick01()
    {
        Instantiate01();
    }
    /// <summary>
    /// Creates a drawn line and sets its type to Line. No canvas-side selection callback is set
    /// here, so the line is selected only through its list row.
    /// </summary>
    private EditDrawLine Instantiate01()
    {
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);

        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_Line", EditParent.gameObject);
        EditDrawLine script = tager.gameObject.GetComponent<EditDrawLine>();
        script.ChangeType(EditDrawLine.LineType.Line);

        int index = getTagerIndex();
        newTager.name = index + "";

        TagerData data = new TagerData(index, newTager, script);
        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });

        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });

        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });
        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick02()
    {
        Instantiate02();
    }
    /// <summary>
    /// Creates a trajectory editor, with canvas selection, delete and copy wired as in
    /// InstantiateSpine.
    /// </summary>
    private EditTrajectory Instantiate02()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_Trajectory", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditTrajectory script = tager.gameObject.GetComponent<EditTrajectory>();

        int index = getTagerIndex();
        newTager.name = index + "";

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };

        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });

        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick03()
    {
        Instantiate03();
    }
    /// <summary>
    /// Circle variant of the solid object. The prefab is the same one that Instantiate04 and
    /// Instantiate05 use; only eObjType differs.
    /// </summary>
    private EditSolidObj Instantiate03()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_SolidObj", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditSolidObj script = tager.gameObject.GetComponent<EditSolidObj>();
        // The shape is fixed before the entry is built. CreatePrefabForJson picks this creator for
        // a saved type value of Circle.
        script.eObjType = EditSolidObj.ObjType.Circle;

        int index = getTagerIndex();
        newTager.name = index + "";

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });

        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick04()
    {
        Instantiate04();
    }
    /// <summary>
    /// Rectangle variant of the shared Edit_SolidObj prefab.
    /// </summary>
    private EditSolidObj Instantiate04()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_SolidObj", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditSolidObj script = tager.gameObject.GetComponent<EditSolidObj>();
        script.eObjType = EditSolidObj.ObjType.Rectangle;

        int index = getTagerIndex();
        newTager.name = index + "";

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });

        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick05()
    {
        Instantiate05();
    }
    /// <summary>
    /// Triangle variant of the shared Edit_SolidObj prefab.
    /// </summary>
    private EditSolidObj Instantiate05()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_SolidObj", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditSolidObj script = tager.gameObject.GetComponent<EditSolidObj>();
        script.eObjType = EditSolidObj.ObjType.Triangle;

        int index = getTagerIndex();
        newTager.name = index + "";

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });

        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick06()
    {
        Instantiate06();
    }
    /// <summary>
    /// Creates an image object with the standard select, delete and copy wiring.
    /// </summary>
    private EditImage Instantiate06()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_Image", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditImage script = tager.gameObject.GetComponent<EditImage>();

        int index = getTagerIndex();
        newTager.name = index + "";

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });

        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick07()
    {
        Instantiate07();
    }
    /// <summary>
    /// Creates an area where drawing is not allowed. Its row keeps the default clone name because
    /// no name is assigned.
    /// </summary>
    private EditNoDraw Instantiate07()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_NoDraw", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditNoDraw script = tager.gameObject.GetComponent<EditNoDraw>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });

        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }

    private void OnClick08()
    {
        Instantiate08();
    }
    /// <summary>
    /// Creates a tip object. other_06, add_08 and the Edit_Tips node all lead here.
    /// </summary>
    private EditTips Instantiate08()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_Tips", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditTips script = tager.gameObject.GetComponent<EditTips>();

        int index = getTagerIndex();
        newTager.name = index + "";

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };

        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }

    private void OnClick09()
    {
        Instantiate09();
    }
    /// <summary>
    /// Creates an arc-shaped tip, wired like the others.
    /// </summary>
    private EditTipsArc Instantiate09()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_TipsArc", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditTipsArc script = tager.gameObject.GetComponent<EditTipsArc>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick10()
    {
        Instantiate10();
    }
    /// <summary>
    /// Creates a generic prefab object. Its row label gets no "- " separator, unlike the other
    /// types.
    /// </summary>
    private EditPrefab Instantiate10()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_Prefab", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditPrefab script = tager.gameObject.GetComponent<EditPrefab>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick11()
    {
        Instantiate11();
    }
    /// <summary>
    /// Creates a text tip. Like Spine, it wires both "DestroySelf" and "DestroyLine" to
    /// DestroyLine.
    /// </summary>
    private EditTipsText Instantiate11()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_TipsText", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditTipsText script = tager.gameObject.GetComponent<EditTipsText>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };

        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroySelf").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });


        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }

    private void OnClick12()
    {
        Instantiate12();
    }
    /// <summary>
    /// Creates a pen tip, with two delete buttons like the text tip.
    /// </summary>
    private EditTipsPen Instantiate12()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_TipsPen", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditTipsPen script = tager.gameObject.GetComponent<EditTipsPen>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroySelf").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });



        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick13()
    {
        Instantiate13();
    }
    /// <summary>
    /// Creates a portal with standard wiring.
    /// </summary>
    private EditPortal Instantiate13()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_Portal", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditPortal script = tager.gameObject.GetComponent<EditPortal>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });



        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick14()
    {
        Instantiate14();
    }
    /// <summary>
    /// Creates a fan object with standard wiring.
    /// </summary>
    private EditAirFan Instantiate14()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_AirFan", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditAirFan script = tager.gameObject.GetComponent<EditAirFan>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });



        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick15()
    {
        Instantiate15();
    }
    /// <summary>
    /// Creates a rocket object with standard wiring.
    /// </summary>
    private EditRocket Instantiate15()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_Rocket", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditRocket script = tager.gameObject.GetComponent<EditRocket>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });



        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick16()
    {
        Instantiate16();
    }
    /// <summary>
    /// Creates a conveyor. Its row label uses the same text as the portal row.
    /// </summary>
    private EditConveyor Instantiate16()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_Conveyor", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditConveyor script = tager.gameObject.GetComponent<EditConveyor>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });



        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick17()
    {
        Instantiate17();
    }
    /// <summary>
    /// Creates a mount point. Its row label also uses the portal text.
    /// </summary>
    private EditMountPoint Instantiate17()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_MountPoint", EditParent.gameObject);
        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditMountPoint script = tager.gameObject.GetComponent<EditMountPoint>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick18()
    {
        Instantiate18();
    }
    /// <summary>
    /// Creates an antigravity area and moves it to first sibling. Unity UI draws siblings in
    /// hierarchy order, so this area is drawn behind everything already under EditParent.
    /// </summary>
    private EditAntigravity Instantiate18()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_Antigravity", EditParent.gameObject);
        tager.GetComponent<RectTransform>().SetAsFirstSibling();

        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditAntigravity script = tager.gameObject.GetComponent<EditAntigravity>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });



        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    private void OnClick19()
    {
        Instantiate19();
    }
    /// <summary>
    /// Creates a rubber object, also sent to the back of EditParent.
    /// </summary>
    private EditRubber Instantiate19()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_Rubber", EditParent.gameObject);
        tager.GetComponent<RectTransform>().SetAsFirstSibling();

        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditRubber script = tager.gameObject.GetComponent<EditRubber>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };


        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    /// <summary>
    /// Adds the EditFallCoin component at runtime instead of reading it from the prefab. Only
    /// selection is wired: no delete or copy buttons are looked up, so this entry has no in-editor
    /// remove or duplicate control.
    /// </summary>
    private EditFallCoin Instantiate20()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_FallCoin", EditParent.gameObject);
        tager.GetComponent<RectTransform>().SetAsFirstSibling();

        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditFallCoin script = tager.gameObject.AddComponent<EditFallCoin>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };

        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    /// <summary>
    /// Pig counterpart of Instantiate20: component added at runtime, sent to the back, and wired
    /// only for selection.
    /// </summary>
    private EditPig Instantiate21()
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/Edit_Pig", EditParent.gameObject);
        tager.GetComponent<RectTransform>().SetAsFirstSibling();

        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditPig script = tager.gameObject.AddComponent<EditPig>();

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };

        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }

    /// <summary>
    /// Loads a fixed block by prefab name from "UI/Prefab/Edit/", sends it behind existing objects,
    /// attaches EditFix, and wires select, delete and copy.
    /// </summary>
    private EditFix InstantiateFix(string name)
    {
        GameObject tager = Common.InstantiateDump("UI/Prefab/Edit/" + name, EditParent.gameObject);
        tager.GetComponent<RectTransform>().SetAsFirstSibling();

        RectTransform newTager = Instantiate(TagerModel, ObjContent.transform);
        newTager.gameObject.SetActive(true);
        EditFix script = tager.gameObject.AddComponent<EditFix>();
        // Keeps the prefab name on the component. CreatePrefabForJson recognises the same names,
        // Edit_Fix01 to Edit_Fix21, when rebuilding a block.
        script.Sname = name;

        int index = getTagerIndex();

        TagerData data = new TagerData(index, newTager, script);
        script.EveneBtnSelect = () =>
        {
            SelectTager(data.TagerIndex);
        };

        newTager.GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectTager(data.TagerIndex);
        });

        WJUtils.FindComponent<Button>(tager.gameObject, "DestroyLine").onClick.AddListener(() =>
        {
            DestroyLine(data.TagerIndex);
        });
        WJUtils.FindComponent<Button>(tager.gameObject, "Copy").onClick.AddListener(() =>
        {
            CopyThisObject(data.TagerIndex);
        });

        Lis_TagerData.Add(data);
        SelectTager(data.TagerIndex);
        return script;
    }
    #endregion

    #region 基础操作
    /// <summary>
    /// Returns the highest unused index below Count, or Count if none is free. With indices
    /// {0,2,3}, Count is 3: 0 is used, 1 is free, 2 is used, so the result is 1. With {0,1,2},
    /// nothing below 3 is free, so the result is 3. The result is never held by an existing entry.
    /// </summary>
    private int getTagerIndex()
    {
        int i_result = -1;
        for (int i = 0; i < Lis_TagerData.Count; i++)
        {
            // The lambda captures the loop variable, but Exists runs at once, so each pass tests
            // the current i.
            if (!Lis_TagerData.Exists((TagerData tdata) => { return tdata.TagerIndex == i; }))
            {
                i_result = i;
            }
        }
        if (i_result == -1)
        {

            i_result = Lis_TagerData.Count;
        }
        return i_result;
    }
    /// <summary>
    /// Selects the entry whose index matches and deselects all others. An index no entry holds
    /// therefore deselects everything, just as -999 does.
    /// </summary>
    public void SelectTager(int inex)
    {
        // -999 is the deselect-all value sent by the background click.
        if (inex == -999)
        {
            for (int i = 0; i < Lis_TagerData.Count; i++)
            {
                SetEditShowHide(Lis_TagerData[i], false);
            }
            return;
        }

        for (int i = 0; i < Lis_TagerData.Count; i++)
        {
            SetEditShowHide(Lis_TagerData[i], Lis_TagerData[i].TagerIndex == inex);
        }
    }
    /// <summary>
    /// Duplicates an object by serialising its component and feeding the text back through
    /// CreatePrefabForJson. The copy gets a fresh index and becomes the selected entry. The loop
    /// stops at the first match.
    /// </summary>
    public void CopyThisObject(int inex)
    {
        for (int i = 0; i < Lis_TagerData.Count; i++)
        {
            if (Lis_TagerData[i].TagerIndex == inex)
            {
                string Json = string.Empty;
                switch (Lis_TagerData[i].eTagerType)
                {
                    case TagerType.Line: Json = Lis_TagerData[i].sEditDrawLine.ToJson(); break;
                    case TagerType.Trajectory: Json = Lis_TagerData[i].sEditTrajectory.ToJson(); break;
                    case TagerType.SolidObj: Json = Lis_TagerData[i].sEditSolidObj.ToJson(); break;
                    case TagerType.Spine: Json = Lis_TagerData[i].sEditSpine.ToJson(); break;
                    case TagerType.Image: Json = Lis_TagerData[i].sEditImage.ToJson(); break;
                    case TagerType.NoDraw: Json = Lis_TagerData[i].sEditNoDraw.ToJson(); break;
                    case TagerType.Tips: Json = Lis_TagerData[i].sEditTips.ToJson(); break;
                    case TagerType.TipsArc: Json = Lis_TagerData[i].sEditTipsArc.ToJson(); break;
                    case TagerType.TipsText: Json = Lis_TagerData[i].sEditTipsText.ToJson(); break;
                    case TagerType.TipsPen: Json = Lis_TagerData[i].sEditTipsPen.ToJson(); break;
                    case TagerType.Prefab: Json = Lis_TagerData[i].sEditPrefab.ToJson(); break;
                    case TagerType.Portal: Json = Lis_TagerData[i].sEditPortal.ToJson(); break;
                    case TagerType.AirFan: Json = Lis_TagerData[i].sEditAirFan.ToJson(); break;
                    case TagerType.Rocket: Json = Lis_TagerData[i].sEditRocket.ToJson(); break;
                    case TagerType.Conveyor: Json = Lis_TagerData[i].sEditConveyor.ToJson(); break;
                    case TagerType.MountPoint: Json = Lis_TagerData[i].sEditMountPoint.ToJson(); break;
                    case TagerType.Antigravity: Json = Lis_TagerData[i].sEditAntigravity.ToJson(); break;
                    case TagerType.Rubber: Json = Lis_TagerData[i].sEditRubber.ToJson(); break;
                    case TagerType.Fix: Json = Lis_TagerData[i].sFix.ToJson(); break;
                }
                // ToJson returns only the inner members of a node, so braces are added to make a
                // full object, in the same way GetJson wraps each node.
                Json = "{" + Json + "}";
                CreatePrefabForJson(Json);
                return;
            }
        }
    }
    /// <summary>
    /// Removes one object: destroys its scene object and its list row, then drops the entry. The
    /// freed index can be handed out again by getTagerIndex.
    /// </summary>
    public void DestroyLine(int inex)
    {
        for (int i = 0; i < Lis_TagerData.Count; i++)
        {
            if (Lis_TagerData[i].TagerIndex == inex)
            {
                switch (Lis_TagerData[i].eTagerType)
                {
                    case TagerType.Line: Destroy(Lis_TagerData[i].sEditDrawLine.gameObject); break;
                    case TagerType.Trajectory: Destroy(Lis_TagerData[i].sEditTrajectory.gameObject); break;
                    case TagerType.SolidObj: Destroy(Lis_TagerData[i].sEditSolidObj.gameObject); break;
                    case TagerType.Spine: Destroy(Lis_TagerData[i].sEditSpine.gameObject); break;
                    case TagerType.Image: Destroy(Lis_TagerData[i].sEditImage.gameObject); break;
                    case TagerType.NoDraw: Destroy(Lis_TagerData[i].sEditNoDraw.gameObject); break;
                    case TagerType.Tips: Destroy(Lis_TagerData[i].sEditTips.gameObject); break;
                    case TagerType.TipsArc: Destroy(Lis_TagerData[i].sEditTipsArc.gameObject); break;
                    case TagerType.TipsText: Destroy(Lis_TagerData[i].sEditTipsText.gameObject); break;
                    case TagerType.TipsPen: Destroy(Lis_TagerData[i].sEditTipsPen.gameObject); break;
                    case TagerType.Prefab: Destroy(Lis_TagerData[i].sEditPrefab.gameObject); break;
                    case TagerType.Portal: Destroy(Lis_TagerData[i].sEditPortal.gameObject); break;
                    case TagerType.AirFan: Destroy(Lis_TagerData[i].sEditAirFan.gameObject); break;
                    case TagerType.Rocket: Destroy(Lis_TagerData[i].sEditRocket.gameObject); break;
                    case TagerType.Conveyor: Destroy(Lis_TagerData[i].sEditConveyor.gameObject); break;
                    case TagerType.MountPoint: Destroy(Lis_TagerData[i].sEditMountPoint.gameObject); break;
                    case TagerType.Antigravity: Destroy(Lis_TagerData[i].sEditAntigravity.gameObject); break;
                    case TagerType.Rubber: Destroy(Lis_TagerData[i].sEditRubber.gameObject); break;
                    case TagerType.Fix: Destroy(Lis_TagerData[i].sFix.gameObject); break;
                }
                // Runs even when the switch has no case for the type, so the row is always removed
                // along with the entry.
                Destroy(Lis_TagerData[i].TagerObj.gameObject);
                // Removing inside the loop is safe only because the method returns straight after.
                Lis_TagerData.RemoveAt(i);
                return;
            }
        }
    }
    /// <summary>
    /// Pushes the selection flag to the object's component and to its row highlight, so the canvas
    /// and the list agree.
    /// </summary>
    private void SetEditShowHide(TagerData data, bool isShow)
    {
        switch (data.eTagerType)
        {
            case TagerType.Line: data.sEditDrawLine.IsSelect = isShow; break;
            case TagerType.Trajectory: data.sEditTrajectory.IsSelect = isShow; break;
            case TagerType.SolidObj: data.sEditSolidObj.IsSelect = isShow; break;
            case TagerType.Spine: data.sEditSpine.IsSelect = isShow; break;
            case TagerType.Image: data.sEditImage.IsSelect = isShow; break;
            case TagerType.NoDraw: data.sEditNoDraw.IsSelect = isShow; break;
            case TagerType.Tips: data.sEditTips.IsSelect = isShow; break;
            case TagerType.TipsArc: data.sEditTipsArc.IsSelect = isShow; break;
            case TagerType.TipsText: data.sEditTipsText.IsSelect = isShow; break;
            case TagerType.TipsPen: data.sEditTipsPen.IsSelect = isShow; break;
            case TagerType.Prefab: data.sEditPrefab.IsSelect = isShow; break;
            case TagerType.Portal: data.sEditPortal.IsSelect = isShow; break;
            case TagerType.AirFan: data.sEditAirFan.IsSelect = isShow; break;
            case TagerType.Rocket: data.sEditRocket.IsSelect = isShow; break;
            case TagerType.Conveyor: data.sEditConveyor.IsSelect = isShow; break;
            case TagerType.MountPoint: data.sEditMountPoint.IsSelect = isShow; break;
            case TagerType.Antigravity: data.sEditAntigravity.IsSelect = isShow; break;
            case TagerType.Rubber: data.sEditRubber.IsSelect = isShow; break;
            case TagerType.FallCoin: data.sEditFallCoin.IsSelect = isShow; break;
            case TagerType.Pig: data.sEditPig.IsSelect = isShow; break;
            case TagerType.Fix: data.sFix.IsSelect = isShow; break;

        }
        data.Rect_Select.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Guide toggle, saved by GuideToJson as "1" or "0" and restored from the Edit_Guide node.
    /// </summary>
    bool IsGuide = false;
    private void OnClickGuide()
    {
        IsGuide = !IsGuide;
        WJUtils.FindComponent<RectTransform>(gameObject, "tager_guide").gameObject.SetActive(IsGuide);
    }
    /// <summary>
    /// Switches between the solid and other tabs. Each tab's mask is shown on the button of the tab
    /// that is not active.
    /// </summary>
    private void OnClickChangeList(string str_name)
    {
        switch (str_name)
        {
            case "btn_solid":
                {
                    WJUtils.FindComponent<Image>(gameObject, "sp_solid_mask").gameObject.SetActive(false);
                    WJUtils.FindComponent<Image>(gameObject, "sp_other_mask").gameObject.SetActive(true);

                    WJUtils.FindComponent<RectTransform>(gameObject, "SolidScroll").gameObject.SetActive(true);
                    WJUtils.FindComponent<RectTransform>(gameObject, "OtherScroll").gameObject.SetActive(false);
                }
                break;
            case "btn_other":
                {
                    WJUtils.FindComponent<Image>(gameObject, "sp_solid_mask").gameObject.SetActive(true);
                    WJUtils.FindComponent<Image>(gameObject, "sp_other_mask").gameObject.SetActive(false);
                    WJUtils.FindComponent<RectTransform>(gameObject, "SolidScroll").gameObject.SetActive(false);
                    WJUtils.FindComponent<RectTransform>(gameObject, "OtherScroll").gameObject.SetActive(true);
                }
                break;
        }
    }
    #endregion
    #region 基础按钮
    private void CopyThis()
    {
        CopyThisTool(false);
    }
    bool isOpenAdaptive = false;
    /// <summary>
    /// Serialises the level first, then hides the editor and opens the preview with that text. The
    /// preview shows the level as it was at the moment of the click.
    /// </summary>
    private void CopyThisTool(bool isSave)
    {
        string json = GetJson();
        gameObject.SetActive(false);
        // Remembers whether Adaptive was on, so OnEndPreview only brings it back in that case.
        isOpenAdaptive = Adaptive.activeSelf;
        if (isOpenAdaptive)
        {
            Adaptive.SetActive(false);
        }
        // The initializer gives the panel its end callback, the level text and the save flag. The
        // panel is parented under the object named "Canvas".
        sEditPreview = PanelManager.Create<EditPreview>("UI/Prefab/Edit/Edit_Preview", GameObject.Find("Canvas"), (EditPreview panel) =>
        {
            panel.EventEndPreviwe = OnEndPreview;
            panel.json = json;
            panel.IsSave = isSave;
        });
    }
    private EditPreview sEditPreview;
    /// <summary>
    /// Undoes CopyThisTool: restores Adaptive if it was on, shows the editor again, and destroys
    /// the preview. It expects sEditPreview to be set; a second call with no open preview would
    /// dereference null.
    /// </summary>
    private void OnEndPreview()
    {
        if (isOpenAdaptive)
        {
            Adaptive.SetActive(true);
            isOpenAdaptive = false;
        }
        gameObject.SetActive(true);
        Destroy(sEditPreview.gameObject);
        sEditPreview = null;
    }

    /// <summary>
    /// Replaces the thumbnail PNG for this level. Any old file is deleted first, then a 512 by 512
    /// texture from Common.Snapshoot is encoded and written. The caller owns the returned texture
    /// and must destroy it.
    /// </summary>
    private Texture2D Snapshoot()
    {
        string pathImage = MapBrief + "/level_" + mMapTemplate.key + ".png";
        if (File.Exists(pathImage))
        {
            File.Delete(pathImage);
        }
        RectTransform mEditParent = GameObject.Find("Canvas").GetComponent<RectTransform>();
        Texture2D tex = Common.Snapshoot(512, 512, 0, 0);
        byte[] bytes = tex.EncodeToPNG();
        File.WriteAllBytes(pathImage, bytes);
        return tex;
    }



    #endregion
    /// <summary>
    /// Only asks for confirmation. The actual close runs from the SaveAgain or Close buttons.
    /// </summary>
    private void OnClickClose()
    {
        CloseTips.gameObject.SetActive(true);
    }
    /// <summary>
    /// Save and close: OnClickCloseAgain is added to OnClickSaveOver, which Thumbnail fires once
    /// the save chain ends.
    /// </summary>
    private void OnClickSaveAgain()
    {
        CloseTips.gameObject.SetActive(false);
        OnClickSaveOver += OnClickCloseAgain;
        OnClickSave();
    }
    /// <summary>
    /// Hides Adaptive and hands closing to the owner. Nothing happens if no handler is set.
    /// </summary>
    private void OnClickCloseAgain()
    {
        if (Event_CloseMapEditor != null)
        {
            Adaptive.SetActive(false);
            Event_CloseMapEditor();
        }
    }
    private void OnClickAdaptive()
    {
        Adaptive.SetActive(!Adaptive.activeSelf);
    }
    /// <summary>
    /// Clears the selection when the background is clicked.
    /// </summary>
    private void OnClickNoSelect()
    {
        SelectTager(-999);
    }
    /// <summary>
    /// Opens the preview in save mode, then runs SaveSnapshoot half a second later. Invoke finds
    /// the method by its name string, so renaming SaveSnapshoot or Thumbnail silently breaks
    /// saving.
    /// </summary>
    private void OnClickSave()
    {
        CopyThisTool(true);
        Invoke("SaveSnapshoot", 0.5f);
    }
    /// <summary>
    /// 保存地图快照
    /// </summary>
    private void SaveSnapshoot()
    {
        // Takes a 1024 by 1024 image through the main camera while the save preview is still on
        // screen.
        Texture2D tex = Common.Snapshoot(Camera.main, 1024, 1024);
        // The level text is built again here rather than taken from the preview, so the saved
        // level reflects the editor's current list.
        ResourceManager.CreateFile(MapConfig, "level_" + mMapTemplate.key, GetJson());

        // Closes the preview and restores the editor before the snapshot image replaces the edit
        // view.
        OnEndPreview();

        mEdit.gameObject.SetActive(false);
        mSnapshoot.gameObject.SetActive(true);
        mSnapshoot.texture = tex;

        // Gives the swapped view 0.1 seconds before Thumbnail takes the smaller capture.
        Invoke("Thumbnail", 0.1f);
    }
    private RectTransform mEdit;
    private RawImage mSnapshoot;
    /// <summary>
    /// Last step of the save chain: the 512 PNG capture is taken while the large snapshot is on
    /// show, then the edit view is restored and the completion event is fired.
    /// </summary>
    private void Thumbnail()
    {
        // Both captures are written or shown by now, so their textures are released.
        Destroy(Snapshoot());
        mEdit.gameObject.SetActive(true);
        mSnapshoot.gameObject.SetActive(false);
        Destroy(mSnapshoot.texture);

        // Only set by OnClickSaveAgain, so a plain Save ends here with nothing further to call.
        if (OnClickSaveOver != null)
        {
            OnClickSaveOver();
        }
    }
    /// <summary>
    /// Completion hook for the save chain, invoked at the end of Thumbnail.
    /// </summary>
    private ED_Void OnClickSaveOver;
    #region Json解析
    /// <summary>
    /// Rebuilds objects from text of the form {"root":[...]}. Nodes are created in array order, so
    /// indices come out as 0, 1, 2 and so on in that order. JsonMapper throws on malformed text,
    /// and a missing "root" key fails the lookup.
    /// </summary>
    public bool LoadJson(string json)
    {
        if (json != string.Empty && json != null)
        {
            JsonData jsondata = JsonMapper.ToObject(json);
            // Each new object is added and selected as it is built, so after loading, the last
            // object in the array is the one left selected.
            foreach (JsonData data in jsondata["root"])
            {
                CreatePrefabForJson(data);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Entry point for CopyThisObject, which holds one node as a string.
    /// </summary>
    private void CreatePrefabForJson(string json)
    {
        JsonData jsondata = JsonMapper.ToObject(json);
        CreatePrefabForJson(jsondata);
    }
    /// <summary>
    /// Dispatches on the node's "name" field: it creates the matching object, then lets the object
    /// read its own fields through LoadJson. Guide and length nodes only set editor state. An
    /// unknown name is ignored.
    /// </summary>
    private void CreatePrefabForJson(JsonData node)
    {
        string jsontype = node["name"].ToString();
        switch (jsontype)
        {
            // The guide value is written as a quoted string, so it is read with ToString and
            // parsed. Anything but an integer 1 turns the guide off.
            case "Edit_Guide":
                {
                    int is_show = 0;
                    if (int.TryParse(node["guide"].ToString(), out is_show))
                    {
                        IsGuide = is_show == 1;
                        WJUtils.FindComponent<RectTransform>(gameObject, "tager_guide").gameObject.SetActive(is_show == 1);
                    }
                    else {
                        IsGuide = false;

                        WJUtils.FindComponent<RectTransform>(gameObject, "tager_guide").gameObject.SetActive(false);
                    }
                }
                break;
            // Each fixed-block name reloads the prefab of the same name before the saved fields
            // are applied.
            case "Edit_Fix01": InstantiateFix("Edit_Fix01").LoadJson(node); break;
            case "Edit_Fix02": InstantiateFix("Edit_Fix02").LoadJson(node); break;
            case "Edit_Fix03": InstantiateFix("Edit_Fix03").LoadJson(node); break;
            case "Edit_Fix04": InstantiateFix("Edit_Fix04").LoadJson(node); break;
            case "Edit_Fix05": InstantiateFix("Edit_Fix05").LoadJson(node); break;
            case "Edit_Fix06": InstantiateFix("Edit_Fix06").LoadJson(node); break;
            case "Edit_Fix07": InstantiateFix("Edit_Fix07").LoadJson(node); break;
            case "Edit_Fix08": InstantiateFix("Edit_Fix08").LoadJson(node); break;
            case "Edit_Fix09": InstantiateFix("Edit_Fix09").LoadJson(node); break;
            case "Edit_Fix10": InstantiateFix("Edit_Fix10").LoadJson(node); break;
            case "Edit_Fix11": InstantiateFix("Edit_Fix11").LoadJson(node); break;
            case "Edit_Fix12": InstantiateFix("Edit_Fix12").LoadJson(node); break;
            case "Edit_Fix13": InstantiateFix("Edit_Fix13").LoadJson(node); break;
            case "Edit_Fix14": InstantiateFix("Edit_Fix14").LoadJson(node); break;
            case "Edit_Fix15": InstantiateFix("Edit_Fix15").LoadJson(node); break;
            case "Edit_Fix16": InstantiateFix("Edit_Fix16").LoadJson(node); break;
            case "Edit_Fix17": InstantiateFix("Edit_Fix17").LoadJson(node); break;
            case "Edit_Fix18": InstantiateFix("Edit_Fix18").LoadJson(node); break;
            case "Edit_Fix19": InstantiateFix("Edit_Fix19").LoadJson(node); break;
            case "Edit_Fix20": InstantiateFix("Edit_Fix20").LoadJson(node); break;
            case "Edit_Fix21": InstantiateFix("Edit_Fix21").LoadJson(node); break;
            case "Edit_Pig": Instantiate21().LoadJson(node); break;
            case "Edit_FallCoin": Instantiate20().LoadJson(node); break;
            case "Edit_Rubber": Instantiate19().LoadJson(node); break;
            case "Edit_Antigravity": Instantiate18().LoadJson(node); break;
            case "Edit_MountPoint": Instantiate17().LoadJson(node); break;
            case "Edit_Conveyor": Instantiate16().LoadJson(node); break;
            case "Edit_Rocket": Instantiate15().LoadJson(node); break;
            case "Edit_AirFan": Instantiate14().LoadJson(node); break;
            case "Edit_Portal": Instantiate13().LoadJson(node); break;
            case "Edit_Prefab": Instantiate10().LoadJson(node); break;
            case "Edit_TipsPen": Instantiate12().LoadJson(node); break;
            case "Edit_TipsText": Instantiate11().LoadJson(node); break;
            case "Edit_TipsArc": Instantiate09().LoadJson(node); break;
            case "Edit_Tips": Instantiate08().LoadJson(node); break;
            case "Edit_NoDraw": Instantiate07().LoadJson(node); break;
            case "Edit_Spine": InstantiateSpine().LoadJson(node); break;
            // Restores the length value into both the input field and slength, with no object
            // created.
            case "Edit_Length": LengthLoadJson(node); break;
            case "Edit_Image": Instantiate06().LoadJson(node); break;
            case "Edit_Line": Instantiate01().LoadJson(node); break;
            case "Edit_Trajectory": Instantiate02().LoadJson(node); break;
            case "Edit_SolidObj":
                {
                    // The saved shape number is cast to ObjType. int.Parse throws if "type" is not
                    // an integer, and a number matching no handled shape leaves script null, so no
                    // object is created.
                    EditSolidObj.ObjType type = (EditSolidObj.ObjType)int.Parse(node["type"].ToString());
                    EditSolidObj script = null;
                    switch (type)
                    {
                        case EditSolidObj.ObjType.Rectangle:
                            script = Instantiate04();
                            break;
                        case EditSolidObj.ObjType.Circle:
                            script = Instantiate03();
                            break;
                        case EditSolidObj.ObjType.Triangle:
                            script = Instantiate05();
                            break;
                    }
                    if (script != null)
                    {
                        script.LoadJson(node);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Writes the inner members of the guide node. With the guide on, it gives
    /// "name":"Edit_Guide","guide":"1".
    /// </summary>
    public string GuideToJson()
    {
        string result = string.Empty;
        result += "\"name\":\"Edit_Guide\",";
        result += "\"guide\":\"" + (IsGuide ? 1 : 0) + "\"";
        return result;
    }
    /// <summary>
    /// Reads the "three" field, shows it in the input field, and parses it. Unparsable text sets
    /// slength to 0.
    /// </summary>
    public void LengthLoadJson(JsonData Json_LineData)
    {
        string sstext = Json_LineData["three"].ToString();
        sStar.text = sstext;
        float.TryParse(sstext, out slength);
    }
    /// <summary>
    /// Writes slength as a quoted string, so a length of 2.5 gives
    /// "name":"Edit_Length","three":"2.5".
    /// </summary>
    public string LengthToJson()
    {
        string result = string.Empty;
        result += "\"name\":\"Edit_Length\",";
        result += "\"three\":\"" + slength + "\"";
        return result;
    }

    /// <summary>
    /// Builds the whole level text: the guide node, then the length node, then one node per entry
    /// in list order, each wrapped in braces and followed by a comma. With one line object the
    /// result is {"root":[{guide},{length},{line}]}, which LoadJson reads back in the same order.
    /// </summary>
    public string GetJson()
    {
        string json = string.Empty;

        json += "{" + GuideToJson() + "},";

        json += "{" + LengthToJson() + "},";

        for (int i = 0; i < Lis_TagerData.Count; i++)
        {
            switch (Lis_TagerData[i].eTagerType)
            {
                case TagerType.Line:
                    json += "{" + Lis_TagerData[i].sEditDrawLine.ToJson() + "},";
                    break;
                case TagerType.Trajectory:
                    json += "{" + Lis_TagerData[i].sEditTrajectory.ToJson() + "},";
                    break;
                case TagerType.SolidObj:
                    json += "{" + Lis_TagerData[i].sEditSolidObj.ToJson() + "},";
                    break;
                case TagerType.Spine:
                    json += "{" + Lis_TagerData[i].sEditSpine.ToJson() + "},";
                    break;
                case TagerType.Image:
                    json += "{" + Lis_TagerData[i].sEditImage.ToJson() + "},";
                    break;
                case TagerType.NoDraw:
                    json += "{" + Lis_TagerData[i].sEditNoDraw.ToJson() + "},";
                    break;
                case TagerType.Tips:
                    json += "{" + Lis_TagerData[i].sEditTips.ToJson() + "},";
                    break;
                case TagerType.TipsArc:
                    json += "{" + Lis_TagerData[i].sEditTipsArc.ToJson() + "},";
                    break;
                case TagerType.TipsText:
                    json += "{" + Lis_TagerData[i].sEditTipsText.ToJson() + "},";
                    break;
                case TagerType.TipsPen:
                    json += "{" + Lis_TagerData[i].sEditTipsPen.ToJson() + "},";
                    break;
                case TagerType.Prefab:
                    json += "{" + Lis_TagerData[i].sEditPrefab.ToJson() + "},";
                    break;
                case TagerType.Portal:
                    json += "{" + Lis_TagerData[i].sEditPortal.ToJson() + "},";
                    break;
                case TagerType.AirFan:
                    json += "{" + Lis_TagerData[i].sEditAirFan.ToJson() + "},";
                    break;
                case TagerType.Rocket:
                    json += "{" + Lis_TagerData[i].sEditRocket.ToJson() + "},";
                    break;
                case TagerType.Conveyor:
                    json += "{" + Lis_TagerData[i].sEditConveyor.ToJson() + "},";
                    break;
                case TagerType.MountPoint:
                    json += "{" + Lis_TagerData[i].sEditMountPoint.ToJson() + "},";
                    break;
                case TagerType.Antigravity:
                    json += "{" + Lis_TagerData[i].sEditAntigravity.ToJson() + "},";
                    break;
                case TagerType.Rubber:
                    json += "{" + Lis_TagerData[i].sEditRubber.ToJson() + "},";
                    break;
                case TagerType.FallCoin:
                    json += "{" + Lis_TagerData[i].sEditFallCoin.ToJson() + "},";
                    break;
                case TagerType.Pig:
                    json += "{" + Lis_TagerData[i].sEditPig.ToJson() + "},";
                    break;
                case TagerType.Fix:
                    json += "{" + Lis_TagerData[i].sFix.ToJson() + "},";
                    break;
            }
        }

        if (json.Length == 0)
        {
            return json;
        }

        // Strips the comma left after the last node so the array is valid.
        if (json[json.Length - 1] == ',')
        {
            json = json.Remove(json.Length - 1);
        }

        // The nodes are placed inside the root array by replacing the %content% marker.
        json = "{\"root\":[%content%]}".Replace("%content%", json);
        // Writes the full level text to the Unity console on every call, including each save and
        // preview.
        print(json);
        return json;
    }
    #endregion
}
