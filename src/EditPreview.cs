/*
 * Builds a playback of an edited level. SuperOnAwake finds the container transforms and spawns a
 * DrawLineTool. SuperOnStart hides the editing aids when IsSave is set, then InitOject turns each
 * node of the json string's "root" list into an object prefab under one of three parents. Objects
 * that must wait for the drawing register a start action in mLis_RigidbodyCallback; when the draw
 * tool reports the stroke is over, EventDrawLineOver runs them all in one pass and drops the list.
 * The draw tool also streams stroke lengths to EventDrawIn for the length label, and fall-coin
 * counts reach the pig through SetTotalCoin, whichever of the two is created first.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Preview panel built on EffectWidget. json and IsSave are read in SuperOnStart, so a caller has
/// to set both before that hook runs.
/// </summary>
public class EditPreview : EffectWidget
{
    /// <summary>
    /// Raised when the end-preview button is clicked; if it is left null, the click does nothing.
    /// </summary>
    public ED_Void EventEndPreviwe;
    /// <summary>
    /// When true, SuperOnStart hides the end button, the length label and the whole tips layer, so
    /// the level shows without its editing aids.
    /// </summary>
    public bool IsSave;

    /// <summary>
    /// Level description parsed by InitOject. It must hold a "root" collection whose nodes each
    /// carry a "name" field; an empty string builds nothing.
    /// </summary>
    public string json = string.Empty;

    private Button Btn_EndPreview;
    private Text Tx_Length;

    /// <summary>
    /// Three containers: uEditParent takes most objects, uEditTips takes the tip objects and is
    /// hidden with IsSave, and uEditSpine takes the spine object.
    /// </summary>
    private RectTransform uEditParent;
    private RectTransform uEditTips;
    private RectTransform uEditSpine;

    /// <summary>
    /// Host for the DrawLineTool created in SuperOnAwake.
    /// </summary>
    private RectTransform P_DrawLine;
    private DrawLineTool sDrawLineTool;

    /// <summary>
    /// Last coin total passed to SetTotalCoin, kept so that a pig created later still receives it.
    /// </summary>
    private int TotalCoin;
    /// <summary>
    /// Set when an Edit_Pig node is built; SetTotalCoin forwards to it only once this is non-null.
    /// </summary>
    private ObjectPig pig;
    /// <summary>
    /// Read at the end of InitOject, where it is linked to sObjectSpine only when both references
    /// are set.
    /// </summary>
    private ObjectBall sObjectBall;
    /// <summary>
    /// Holds the last Edit_Spine object built; if the json has several spine nodes, only the last
    /// one is kept.
    /// </summary>
    private ObjectSpine sObjectSpine;

    /// <summary>
    /// Start actions collected while objects are built; EventDrawLineOver invokes them in insertion
    /// order and then sets this field to null.
    /// </summary>
    private List<ED_Void> mLis_RigidbodyCallback = new List<ED_Void>();

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();

        // FindComponent looks up children by these names. SuperOnStart and InitOject dereference
        // the results, so the prefab has to contain each of them.
        uEditParent = WJUtils.FindComponent<RectTransform>(gameObject, "EditParent");
        uEditTips = WJUtils.FindComponent<RectTransform>(gameObject, "EditTips");
        uEditSpine = WJUtils.FindComponent<RectTransform>(gameObject, "An_Spine");

        Btn_EndPreview = WJUtils.FindComponent<Button>(gameObject, "Btn_EndPreview");
        Tx_Length = WJUtils.FindComponent<Text>(gameObject, "Tx_Length");

        P_DrawLine = WJUtils.FindComponent<RectTransform>(gameObject, "P_DrawLine");
        // The draw tool receives both callbacks inside its setup delegate, which is how stroke
        // lengths and the stroke-over signal reach this panel.
        sDrawLineTool = PanelManager.Create<DrawLineTool>("UI/Prefab/DrawLinePanel", P_DrawLine.gameObject, delegate (DrawLineTool panel)
        {
            panel.EventDrawLineOver = EventDrawLineOver;
            panel.EventDrawIn = EventDrawIn;
        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);

        // The null check lets the panel run without any listener attached to EventEndPreviwe.
        Btn_EndPreview.onClick.AddListener(() => { if (EventEndPreviwe != null) EventEndPreviwe(); });
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        // IsSave is read here, so its value must be in place before SuperOnStart runs; all three
        // toggles use the same inverted flag.
        Btn_EndPreview.gameObject.SetActive(!IsSave);
        Tx_Length.gameObject.SetActive(!IsSave);
        uEditTips.gameObject.SetActive(!IsSave);

        // Objects are built after the visibility switch. Tip objects are still created under
        // uEditTips even when that layer is hidden.
        InitOject();
    }

    private void InitOject()
    {
        // An empty json means an empty scene: no objects, no start actions and no pig to receive
        // coins.
        if (json != string.Empty)
        {
            // Each node is captured by the setup delegates below. In C# every foreach iteration
            // has its own variable, so each object keeps its own node even if its delegate runs
            // later.
            foreach (JsonData node in JsonMapper.ToObject(json)["root"])
            {
                // Names not listed below match no case and are skipped without error. The "name"
                // field itself is expected on every node.
                switch (node["name"].ToString())
                {
                    // Fix variants 01 to 09 and 13 to 18 only receive their node. They register no
                    // start action, so the end of drawing does not change them.
                    case "Edit_Fix01":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix01", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix02":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix02", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix03":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix03", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix04":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix04", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix05":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix05", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix06":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix06", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix07":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix07", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix08":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix08", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix09":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix09", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix10":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix10", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            // Fix variants 10, 11, 12, 19, 20 and 21 add OpenRigidbody to the
                            // list, so their physics turns on only when EventDrawLineOver runs.
                            mLis_RigidbodyCallback.Add(panel.OpenRigidbody);
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix11":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix11", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            mLis_RigidbodyCallback.Add(panel.OpenRigidbody);
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix12":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix12", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            mLis_RigidbodyCallback.Add(panel.OpenRigidbody);
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix13":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix13", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix14":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix14", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix15":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix15", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix16":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix16", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix17":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix17", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix18":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix18", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix19":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix19", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            mLis_RigidbodyCallback.Add(panel.OpenRigidbody);
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix20":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix20", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            mLis_RigidbodyCallback.Add(panel.OpenRigidbody);
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Fix21":
                        PanelManager.Create<ObjectFix>("UI/Prefab/Object/Object_Fix21", uEditParent.gameObject, delegate (ObjectFix panel)
                        {
                            mLis_RigidbodyCallback.Add(panel.OpenRigidbody);
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Pig":
                        PanelManager.Create<ObjectPig>("UI/Prefab/Object/Object_Pig", uEditParent.gameObject, delegate (ObjectPig panel)
                        {
                            // Storing the pig first lets SetTotalCoin reach it directly for any
                            // coin count reported after this point.
                            pig = panel;
                            mLis_RigidbodyCallback.Add(panel.OpenRigidbody);
                            panel.Json_LineData = node;
                            // Covers the other order: a total reported before the pig existed is
                            // applied now. A total of zero is not pushed.
                            if(TotalCoin > 0)
                            {
                                pig.SetTotalCoin(TotalCoin);
                            }
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_FallCoin":
                        PanelManager.Create<ObjectFallCoin>("UI/Prefab/Object/Object_FallCoin", uEditParent.gameObject, delegate (ObjectFallCoin panel)
                         {
                             // Fall-coin objects start their effect when drawing ends, rather than
                             // opening a rigidbody.
                             mLis_RigidbodyCallback.Add(panel.StartEffect);
                             panel.Json_LineData = node;
                             // The object reports its coin count through SetTotalCoin, which
                             // stores the value and passes it on to the pig.
                             panel.Callback = SetTotalCoin;
                         }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Rubber":
                        PanelManager.Create<ObjectRubber>("UI/Prefab/Object/Object_Rubber", uEditParent.gameObject, delegate (ObjectRubber panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Antigravity":
                        PanelManager.Create<ObjectAntigravity>("UI/Prefab/Object/Object_Antigravity", uEditParent.gameObject, delegate (ObjectAntigravity panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0).GetComponent<RectTransform>().SetAsFirstSibling();
                        break;
                    case "Edit_MountPoint":
                        PanelManager.Create<ObjectMountPoint>("UI/Prefab/Object/Object_MountPoint", uEditParent.gameObject, delegate (ObjectMountPoint panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Conveyor":
                        PanelManager.Create<ObjectConveyor>("UI/Prefab/Object/Object_Conveyor", uEditParent.gameObject, delegate (ObjectConveyor panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Rocket":
                        PanelManager.Create<ObjectRocket>("UI/Prefab/Object/Object_Rocket", uEditParent.gameObject, delegate (ObjectRocket panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_AirFan":
                        PanelManager.Create<ObjectAirFan>("UI/Prefab/Object/Object_AirFan", uEditParent.gameObject, delegate (ObjectAirFan panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Portal":
                        PanelManager.Create<ObjectPortal>("UI/Prefab/Object/Object_Portal", uEditParent.gameObject, delegate (ObjectPortal panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Prefab":
                        PanelManager.Create<ObjectPrefab>("UI/Prefab/Object/Object_Prefab", uEditParent.gameObject, delegate (ObjectPrefab panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_TipsPen":
                        // Tip objects go under uEditTips, which SuperOnStart hides when IsSave is
                        // true.
                        PanelManager.Create<ObjectTipsPen>("UI/Prefab/Object/Object_TipsPen", uEditTips.gameObject, delegate (ObjectTipsPen panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_TipsText":
                        PanelManager.Create<ObjectTipsText>("UI/Prefab/Object/Object_TipsText", uEditTips.gameObject, delegate (ObjectTipsText panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_TipsArc":
                        PanelManager.Create<ObjectTipsArc>("UI/Prefab/Object/Object_TipsArc", uEditTips.gameObject, delegate (ObjectTipsArc panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Tips":
                        PanelManager.Create<ObjectTips>("UI/Prefab/Object/Object_Tips", uEditTips.gameObject, delegate (ObjectTips panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_NoDraw":
                        PanelManager.Create<ObjectNoDraw>("UI/Prefab/Object/Object_NoDraw", uEditParent.gameObject, delegate (ObjectNoDraw panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Image":
                        PanelManager.Create<ObjectImage>("UI/Prefab/Object/Object_Image", uEditParent.gameObject, delegate (ObjectImage panel)
                        {
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Spine":
                        // Spine objects live in their own container and are remembered so they can
                        // be linked to the ball after the loop.
                        sObjectSpine = PanelManager.Create<ObjectSpine>("UI/Prefab/Object/Object_Spine", uEditSpine.gameObject, delegate (ObjectSpine panel)
                         {
                             panel.Json_LineData = node;
                         }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Line":
                        PanelManager.Create<ObjectLine>("UI/Prefab/Object/Object_Line", uEditParent.gameObject, delegate (ObjectLine panel)
                        {
                            // Lines, trajectories and solids also wait for the end of drawing
                            // before their rigidbody opens.
                            mLis_RigidbodyCallback.Add(panel.OpenRigidbody);
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_Trajectory":
                        PanelManager.Create<ObjectTrajectory>("UI/Prefab/Object/Object_Trajectory", uEditParent.gameObject, delegate (ObjectTrajectory panel)
                        {
                            mLis_RigidbodyCallback.Add(panel.OpenRigidbody);
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                    case "Edit_SolidObj":
                        // functiontype must be an integer string. int.Parse throws otherwise,
                        // which stops the whole load at this node.
                        int type = int.Parse(node["functiontype"].ToString());
                        string path = "UI/Prefab/Object/Object_Solid";
                        // Example: functiontype 4 gives "UI/Prefab/Object/Object_Solid_Move". A
                        // value outside 1 to 7 leaves the plain "UI/Prefab/Object/Object_Solid"
                        // path.
                        switch (type)
                        {
                            case 1:
                                path += "_Gravity";
                                break;
                            case 2:
                                path += "_Seesaw";
                                break;
                            case 3:
                                path += "_FixedRotation";
                                break;
                            case 4:
                                path += "_Move";
                                break;
                            case 5:
                                path += "_Pitfall";
                                break;
                            case 6:
                                path += "_Spring";
                                break;
                            case 7:
                                path += "_UnableDraw";
                                break;
                        }
                        PanelManager.Create<ObjectSolid>(path, uEditParent.gameObject, delegate (ObjectSolid panel)
                        {
                            mLis_RigidbodyCallback.Add(panel.OpenRigidbody);
                            panel.Json_LineData = node;
                        }, PanelManager.CloseType.None, 0.3f, Ease.OutCubic, null, 0);
                        break;
                }
            }

            // Unity's implicit bool test treats null or destroyed objects as false, so the link is
            // made only when both objects are present.
            if(sObjectSpine && sObjectBall)
            {
                sObjectBall.sObjectSpine = sObjectSpine;
            }
        }
    }

    /// <summary>
    /// Invoked by DrawLineTool when the player's stroke is over. It starts every registered object
    /// in the order the objects were built and skips null entries.
    /// </summary>
    private void EventDrawLineOver()
    {
        for(int i=0;i < mLis_RigidbodyCallback.Count; i++)
        {
            if (mLis_RigidbodyCallback[i] != null)
            {
                mLis_RigidbodyCallback[i]();
            }
        }
        // The list is released after this one pass, so the collected actions are started once for
        // the preview.
        mLis_RigidbodyCallback = null;
    }

    /// <summary>
    /// Running total of drawn length, starting at zero for each panel.
    /// </summary>
    private float DrawAllLength;
    /// <summary>
    /// Called by DrawLineTool with the length of each new drawn piece, and the label shows the
    /// running sum; for example, 12.5 followed by 7.5 shows "20".
    /// </summary>
    private void EventDrawIn(float length)
    {
        DrawAllLength += length;
        Tx_Length.text = DrawAllLength + string.Empty;
    }

    /// <summary>
    /// Receives coin counts from fall-coin objects. Each call replaces the stored total rather than
    /// adding to it.
    /// </summary>
    public void SetTotalCoin(int num)
    {
        TotalCoin = num;
        // Before the pig exists, the value is only stored; the pig's setup delegate applies it
        // when the pig is created.
        if(pig != null)
        {
            pig.SetTotalCoin(TotalCoin);
        }
    }
}
