using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A list view on the content of a ScrollRect. It lays the data out in a grid from the top, with a
/// title above each group when the data is grouped, asks for only as many rows as fit the view
/// plus two lines, and reuses them as the content scrolls: data index d is shown by row
/// d % (number of rows), and ED_UpdateItem(row, d) tells the owner to fill a row.
/// </summary>
public class ListScrollRect : MonoBehaviour
{
    /// <summary>Builds row modelIndex, showing dataIndex, as a child of the list.</summary>
    public delegate Transform CreateItem(int modelIndex, int dataIndex);
    /// <summary>Builds the title of a group.</summary>
    public delegate Transform CreateGroup(int groupIndex);

    public ED_2Param<int, int> ED_UpdateItem;
    /// <summary>The gap between rows, columns and group titles.</summary>
    public float Spacing = 10;

    private RectTransform mContent;
    private RectTransform mView;
    private CreateItem mCreateItem;
    private CreateGroup mCreateGroup;
    private int mCount;
    private int mGroupItemCount;
    private List<RectTransform> mItems = new List<RectTransform>();
    private List<int> mShown = new List<int>();
    private Dictionary<int, RectTransform> mGroups = new Dictionary<int, RectTransform>();
    private Vector2 mItemSize;
    private float mGroupHeight;
    private float mShownScroll;

    /// <summary>
    /// Sets the number of entries and the factories, builds the rows the view needs and shows
    /// them. With groupItemCount above 0 every groupItemCount entries get a title from createGroup.
    /// </summary>
    public void ListViewTranCount(int count, CreateItem createItem, int groupItemCount = 0, CreateGroup createGroup = null)
    {
        mCreateItem = createItem;
        mGroupItemCount = createGroup == null ? 0 : groupItemCount;
        mCreateGroup = createGroup;
        ListViewTranCount(count, (Transform)null);
    }

    /// <summary>
    /// Changes the number of entries and keeps the factories, adding rows when the view can show
    /// more. content, when given, becomes the transform the rows lie on.
    /// </summary>
    public void ListViewTranCount(int count, Transform content)
    {
        if (mContent == null)
        {
            mContent = GetComponent<RectTransform>();
            ScrollRect scroll = GetComponentInParent<ScrollRect>();
            mView = scroll.viewport != null ? scroll.viewport : scroll.GetComponent<RectTransform>();
        }
        if (content != null)
        {
            mContent = content.GetComponent<RectTransform>();
        }
        mCount = count;
        if (mCount > 0 && mItems.Count == 0)
        {
            AddItem();
            mItemSize = mItems[0].rect.size;
        }
        if (mCount > 0 && mGroupItemCount > 0)
        {
            mGroupHeight = Group(0).rect.height;
        }
        int lines = Mathf.CeilToInt(mView.rect.height / (mItemSize.y + Spacing)) + 2;
        while (mItems.Count < Mathf.Min(mCount, Columns() * lines))
        {
            AddItem();
        }
        mContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mCount == 0 ? 0 : Top(mCount - 1) + mItemSize.y + Spacing);
        UpdateShow();
    }

    private void AddItem()
    {
        int index = mItems.Count;
        RectTransform item = mCreateItem(index, index).GetComponent<RectTransform>();
        TopLeft(item);
        mItems.Add(item);
        mShown.Add(-1);
    }

    private static void TopLeft(RectTransform rect)
    {
        rect.anchorMin = new Vector2(0, 1);
        rect.anchorMax = new Vector2(0, 1);
        rect.pivot = new Vector2(0, 1);
    }

    private RectTransform Group(int groupIndex)
    {
        RectTransform title;
        if (!mGroups.TryGetValue(groupIndex, out title))
        {
            title = mCreateGroup(groupIndex).GetComponent<RectTransform>();
            title.SetParent(mContent, false);
            TopLeft(title);
            mGroups.Add(groupIndex, title);
        }
        return title;
    }

    private int Columns()
    {
        return Mathf.Max(1, Mathf.FloorToInt((mContent.rect.width + Spacing) / (mItemSize.x + Spacing)));
    }

    private float Left()
    {
        int columns = Columns();
        return (mContent.rect.width - columns * mItemSize.x - (columns - 1) * Spacing) * 0.5f;
    }

    /// <summary>
    /// How far below the content's top a group starts.
    /// </summary>
    private float GroupTop(int groupIndex)
    {
        int columns = Columns();
        float y = Spacing;
        for (int g = 0; g < groupIndex; g++)
        {
            int items = Mathf.Min(mGroupItemCount, mCount - g * mGroupItemCount);
            y += mGroupHeight + Spacing + Mathf.CeilToInt(items / (float)columns) * (mItemSize.y + Spacing);
        }
        return y;
    }

    /// <summary>
    /// How far below the content's top the entry starts.
    /// </summary>
    private float Top(int dataIndex)
    {
        if (mGroupItemCount <= 0)
        {
            return Spacing + dataIndex / Columns() * (mItemSize.y + Spacing);
        }
        int inGroup = dataIndex % mGroupItemCount;
        return GroupTop(dataIndex / mGroupItemCount) + mGroupHeight + Spacing + inGroup / Columns() * (mItemSize.y + Spacing);
    }

    /// <summary>
    /// Where the entry lies on the content, from its top left: y is 0 or below.
    /// </summary>
    public Vector2 GetAnchoredPositionByDataIndex(int dataIndex)
    {
        int inGroup = mGroupItemCount > 0 ? dataIndex % mGroupItemCount : dataIndex;
        return new Vector2(Left() + inGroup % Columns() * (mItemSize.x + Spacing), -Top(dataIndex));
    }

    /// <summary>
    /// Puts every row on the entry it shows at the current scroll and raises ED_UpdateItem for each.
    /// </summary>
    public void UpdateShow()
    {
        Show(true);
    }

    void Update()
    {
        if (mContent != null && mContent.anchoredPosition.y != mShownScroll)
        {
            Show(false);
        }
    }

    private void Show(bool all)
    {
        mShownScroll = mContent.anchoredPosition.y;
        int rows = mItems.Count;
        if (rows == 0)
        {
            return;
        }
        int first = 0;
        while (first < mCount - 1 && Top(first) + mItemSize.y < mShownScroll)
        {
            first++;
        }
        first = Mathf.Max(0, Mathf.Min(first, mCount - rows));
        for (int m = 0; m < rows; m++)
        {
            int data = first + ((m - first % rows) + rows) % rows;
            bool shown = data < mCount;
            mItems[m].gameObject.SetActive(shown);
            if (!shown || (!all && mShown[m] == data))
            {
                continue;
            }
            mItems[m].anchoredPosition = GetAnchoredPositionByDataIndex(data);
            mShown[m] = data;
            if (mGroupItemCount > 0)
            {
                Group(data / mGroupItemCount).anchoredPosition = new Vector2(Left(), -GroupTop(data / mGroupItemCount));
            }
            if (ED_UpdateItem != null)
            {
                ED_UpdateItem(m, data);
            }
        }
    }
}
