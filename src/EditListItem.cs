/*
 * Backs one row in the editor's picker lists, showing a Spine animation, a localized string or a
 * pen prefab name, and handing the row's template to a caller when its button is clicked. Each
 * Create overload attaches the component to the given row object and stores the template and
 * callback directly, so nothing is shown yet; assigning the matching Set property a non-null
 * template then runs InitShow. mItemType, fixed in Create, decides which template InitShow
 * displays and which callback OnClickSelect calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 编辑器的列表item
/// </summary>
public class EditListItem : MonoBehaviour
{
    public enum ItemType
    {
        Spine,
        Text,
        Pen
    }

    /// <summary>
    /// Chooses which template and callback pair is live; InitShow and OnClickSelect ignore the
    /// other two pairs.
    /// </summary>
    private ItemType mItemType;

    /// <summary>
    /// 关卡的动画实体
    /// </summary>
    private GameObject Level_Spine = null;

    private Button mBtn_Select;

    #region ItemDataType_Spine
    /// <summary>
    /// 这个条目对应的动画类型
    /// </summary>
    private SpineTemplate mSpineTemplate;

    /// <summary>
    /// 设置动画类型模板, 设置时初始化显示
    /// </summary>
    public SpineTemplate SetSpineTemplate
    {
        set
        {
            mSpineTemplate = value;
            // A null value is stored without redrawing, so the previous display stays.
            if (mSpineTemplate != null)
                InitShow();
        }
        get { return mSpineTemplate; }
    }
    /// <summary>
    /// 点击对应动画按钮, 需要将动画信息传出去
    /// </summary>
    private ED_1Param<SpineTemplate> mCallbackSpine;
    #endregion


    #region ItemDataType_Text
    private EditStringTemplate mEditStringTemplate;
    public EditStringTemplate SetEditStringTemplate
    {
        set
        {
            mEditStringTemplate = value;
            if (mEditStringTemplate != null)
                InitShow();
        }
        get { return mEditStringTemplate; }
    }

    private ED_1Param<EditStringTemplate> mCallbackText;
    #endregion

    #region ItemDataType_Pen
    private PenTemplate mPenTemplate;
    public PenTemplate SetPenTemplate
    {
        set
        {
            mPenTemplate = value;
            if (mPenTemplate != null)
                InitShow();
        }
        get { return mPenTemplate; }
    }

    private ED_1Param<PenTemplate> mCallbackPen;
    #endregion

    public static EditListItem Create(PenTemplate temp, RectTransform model, ED_1Param<PenTemplate> callback, ItemType itemType = ItemType.Pen)
    {
        // Adds the component to the passed object itself, not a copy. Fields are set directly,
        // bypassing the Set property, so InitShow does not run here.
        EditListItem item = model.gameObject.AddComponent<EditListItem>();
        item.mItemType = itemType;
        item.mPenTemplate = temp;
        item.mCallbackPen = callback;
        return item;
    }

    public static EditListItem Create(EditStringTemplate temp, RectTransform model, ED_1Param<EditStringTemplate> callback, ItemType itemType = ItemType.Text)
    {
        EditListItem item = model.gameObject.AddComponent<EditListItem>();
        item.mItemType = itemType;
        item.mEditStringTemplate = temp;
        item.mCallbackText = callback;
        return item;
    }

    public static EditListItem Create(SpineTemplate temp, RectTransform model, ED_1Param<SpineTemplate> callback, ItemType itemType = ItemType.Spine)
    {
        EditListItem item = model.gameObject.AddComponent<EditListItem>();
        item.mItemType = itemType;
        item.mSpineTemplate = temp;
        item.mCallbackSpine = callback;
        return item;
    }

    #region UI

    private Text mTx_Name;
    void Awake()
    {
        mTx_Name = WJUtils.FindComponent<Text>(gameObject, "name");
        mBtn_Select = WJUtils.FindComponent<Button>(gameObject, "btn_select");
        mBtn_Select.onClick.AddListener(OnClickSelect);
    }

    /// <summary>
    /// 有数据时, 初始化显示
    /// </summary>
    private void InitShow()
    {
        // Destroys the animation from an earlier call before building anew, so repeated redraws do
        // not stack copies.
        if (Level_Spine != null)
        {
            GameObject.Destroy(Level_Spine.gameObject);
        }
        try
        {
            switch (mItemType)
            {
                case ItemType.Spine:
                    mTx_Name.text = String.Empty;
                    // With key 3 the resource path is Spine/level_3/level_3.
                    Level_Spine = Common.InstantiateDump("Spine/level_" + mSpineTemplate.key + "/level_" + mSpineTemplate.key,
                        mBtn_Select.gameObject);
                    // EditPos holds "x,y" as local offsets, and EditScale scales x and y equally,
                    // leaving z at 1.
                    string[] editpos = mSpineTemplate.EditPos.Split(',');
                    Level_Spine.transform.localScale = new Vector3(mSpineTemplate.EditScale, mSpineTemplate.EditScale, 1);
                    Level_Spine.transform.localPosition = new Vector3(float.Parse(editpos[0]), float.Parse(editpos[1]), 0);
                    break;
                case ItemType.Text:
                    mTx_Name.text = Common.GetString(mEditStringTemplate.StringTempKey);
                    break;
                case ItemType.Pen:
                    mTx_Name.text = mPenTemplate.PrefabName;
                    break;
            }


        }
        catch (Exception)
        {
            // Any exception in the switch, such as an EditPos that float.Parse rejects, ends here
            // with only an error log; the label may already have been cleared.
            Debug.LogError("没有这个动画");
        }
    }

    /// <summary>
    /// 点击选择了之后的回调
    /// </summary>
    private void OnClickSelect()
    {
        // Passes the stored template to the callback matching mItemType; with no callback set, the
        // click does nothing.
        switch (mItemType)
        {
            case ItemType.Spine:
                if (mCallbackSpine != null)
                {
                    mCallbackSpine(mSpineTemplate);
                }
                break;
            case ItemType.Text:
                if (mCallbackText != null)
                {
                    mCallbackText(mEditStringTemplate);
                }
                break;
            case ItemType.Pen:
                if (mCallbackPen != null)
                { 
                    mCallbackPen(mPenTemplate);
                }
                break;
        }
    }
    #endregion
}
