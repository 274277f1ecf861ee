/*
 * Edits a polyline drawn by a LineRenderer, each vertex backed by a draggable UI point cloned from
 * a template. Each point's GameObject name holds its PointIndex, its place along the line, and the
 * click and drag handlers parse that name to find the entry; list order is creation order and can
 * differ from line order. Clicking a point opens its edit panel and records it in SelcetIndex, and
 * the panel's buttons add a neighbour on either side, delete the point or close the panel. Each
 * insert or delete renumbers PointIndex values to stay 0 to Count-1, then redraws.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EditLine: MonoBehaviour
{
    // 管理x单个点对象数据
    private class LinePointData
    {
        /// <summary>
        /// Position of this vertex in the LineRenderer, not in Lis_LinePointData.
        /// </summary>
        public int PointIndex;
        public RectTransform Rect_Point;
        public RectTransform PointEditPanel;
        public LinePointData(int index, Vector2 pos, RectTransform model, Transform parent)
        {
            this.PointIndex = index;
            this.Rect_Point = GameObject.Instantiate(model, parent);
            this.Rect_Point.anchoredPosition = pos;
            // The name mirrors PointIndex and must be changed with it, since handlers identify
            // points by parsing the name.
            this.Rect_Point.name = string.Empty + this.PointIndex;
            this.Rect_Point.gameObject.SetActive(true);
        }
    }

    List<LinePointData> Lis_LinePointData = new List<LinePointData>();

    Transform EditorPoint;
    RectTransform PointModel;

    LineRenderer Line_Track;

    /// <summary>
    /// List position, not PointIndex, of the point whose edit panel is open; -1 when none is.
    /// </summary>
    int SelcetIndex = -1;

    void Start()
    {
        Line_Track = gameObject.GetComponent<LineRenderer>();
        EditorPoint = WJUtils.FindComponent<Transform>(gameObject, "EditorPoint");
        PointModel = WJUtils.FindComponent<RectTransform>(gameObject, "PointModel");
        InitFirstPoint();
    }
    // 初始化线条的起始点
    private void InitFirstPoint()
    {
        CreatePoint(new Vector2(-200, 0));
        CreatePoint(new Vector2(200, 0));
    }

    // 左右两边可以增加点
    private void CreatePoint(int index, Vector2 pos, bool isRight)
    {
        Debug.Log(index);
        // Right insertion takes the slot after the clicked point. With points 0,1,2, right-adding
        // at 1 gives index 2: old point 2 becomes 3 and the new point takes 2; left-adding at 1
        // shifts points 1 and 2 up instead.
        index = isRight ? index + 1 : index;
        for (int i = 0; i < Lis_LinePointData.Count; i++)
        {
            // Runs before the new point is added, so the new point is not shifted.
            if (index <= Lis_LinePointData[i].PointIndex)
            {
                Lis_LinePointData[i].PointIndex += 1;
            }
        }
        CreatePoint(index, pos);
        for (int i = 0; i < Lis_LinePointData.Count; i++)
        {
            Lis_LinePointData[i].Rect_Point.name = Lis_LinePointData[i].PointIndex + string.Empty;
        }
        UpdateLineTrack();
    }

    // 往后面压入点,线条自动更新
    private void CreatePoint(Vector2 pos)
    {
        int index = Lis_LinePointData.Count;
        LinePointData Point_Temp = CreatePoint(index, pos);
        // Only appends, so growing the count by one and setting the last vertex is enough.
        Line_Track.positionCount = Lis_LinePointData.Count;
        Line_Track.SetPosition(index, Point_Temp.Rect_Point.anchoredPosition);
    }

    // 根据 点的位置和排序创建点, 并添加操作
    private LinePointData CreatePoint(int index, Vector2 pos)
    {
        LinePointData PointTemp = new LinePointData(index, pos, PointModel, EditorPoint);
        PointTemp.PointEditPanel = WJUtils.FindComponent<RectTransform>(PointTemp.Rect_Point.gameObject, "PointEditPanel");
        // These buttons act on whichever point SelcetIndex names, not on the point they were made
        // with, so they work only after OnClickOpenEditPanel has set a selection.
        WJUtils.FindComponent<Button>(PointTemp.Rect_Point.gameObject, "LeftAdd").
            onClick.AddListener(LeftAdd);
        WJUtils.FindComponent<Button>(PointTemp.Rect_Point.gameObject, "RightAdd").
            onClick.AddListener(RightAdd);
        WJUtils.FindComponent<Button>(PointTemp.Rect_Point.gameObject, "Destroy").
            onClick.AddListener(DestroyPoint);
        WJUtils.FindComponent<Button>(PointTemp.Rect_Point.gameObject, "ClosePanel").
            onClick.AddListener(ClosePointPanel);
        PointTemp.Rect_Point.gameObject.GetComponent<UGUIDrag>().Event_Draging += DragMovePoint;
        PointTemp.Rect_Point.gameObject.GetComponent<UGUIDrag>().Event_Click += OnClickOpenEditPanel;

        Lis_LinePointData.Add(PointTemp);
        return PointTemp;
    }

    // 刷新线条轨迹
    private void UpdateLineTrack()
    {
        Line_Track.positionCount = Lis_LinePointData.Count;
        for (int i = 0; i < Lis_LinePointData.Count; i++)
        {
            // Writes by PointIndex, so the indices must be exactly 0 to Count-1 with no gap or
            // repeat.
            Line_Track.SetPosition(Lis_LinePointData[i].PointIndex, Lis_LinePointData[i].Rect_Point.anchoredPosition);
        }
    }

    #region UI点击事件

    // 点击选中点, 打开编辑面板
    private void OnClickOpenEditPanel(RectTransform p1)
    {
        // Closes any open panel first so at most one panel shows.
        if (SelcetIndex != -1)
        {
            Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(false);
            SelcetIndex = -1;
        }
        int SelectIndex = 0;
        // The local SelectIndex holds the PointIndex parsed from the name, while the field
        // SelcetIndex receives the matching list position i. A name that is not a number opens
        // nothing.
        if (int.TryParse(p1.name, out SelectIndex))
        {
            for (int i = 0; i < Lis_LinePointData.Count; i++)
            {
                if (Lis_LinePointData[i].PointIndex == SelectIndex)
                {
                    SelcetIndex = i;
                    Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(true);
                    return;
                }
            }
        }
    }

    // 打开界面的左右增删, 转换编辑器编辑索引
    private void LeftAdd()
    {
        if (SelcetIndex != -1)
        {
            Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(false);
            // The new point sits 60 units left of the selected one; RightAdd places it 60 to the
            // right.
            CreatePoint(
                Lis_LinePointData[SelcetIndex].PointIndex,
                Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition - new Vector2(60f, 0),
                false
                );
            // 将打开编辑的索引清空, 避免移位
            SelcetIndex = -1;
        }
        UpdateLineTrack();
    }

    private void RightAdd()
    {
        if (SelcetIndex != -1)
        {
            Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(false);
            CreatePoint(
                Lis_LinePointData[SelcetIndex].PointIndex,
                Lis_LinePointData[SelcetIndex].Rect_Point.anchoredPosition + new Vector2(60f, 0),
                true
                );
            SelcetIndex = -1;
        }
        UpdateLineTrack();
    }

    private void DestroyPoint()
    {
        if (SelcetIndex != -1)
        {
            for (int i = 0; i < Lis_LinePointData.Count; i++)
            {
                // Points after the removed one move down by one: deleting 1 from 0,1,2,3 turns 2
                // into 1 and 3 into 2. The removed point itself is never lowered.
                if (Lis_LinePointData[SelcetIndex].PointIndex < Lis_LinePointData[i].PointIndex)
                {
                    Lis_LinePointData[i].PointIndex -= 1;
                    Lis_LinePointData[i].Rect_Point.name = Lis_LinePointData[i].PointIndex + string.Empty;
                }
            }
            GameObject.Destroy(Lis_LinePointData[SelcetIndex].Rect_Point.gameObject);
            // Removes by list position, matching SelcetIndex, after renumbering, so
            // UpdateLineTrack sees a gap-free sequence.
            Lis_LinePointData.RemoveAt(SelcetIndex);
            SelcetIndex = -1;
        }
        UpdateLineTrack();
    }

    private void ClosePointPanel()
    {
        if (SelcetIndex != -1)
        {
            Lis_LinePointData[SelcetIndex].PointEditPanel.gameObject.SetActive(false);
            SelcetIndex = -1;
        }
    }
    #endregion

    #region UI拖拽事件
    private void DragMoveLine(RectTransform p1, Vector2 p2)
    {
        Line_Track.gameObject.GetComponent<RectTransform>().anchoredPosition = p2;
    }

    private void DragMovePoint(RectTransform p1, Vector2 p2)
    {
        int SelectIndex = 0;
        if (int.TryParse(p1.name, out SelectIndex))
        {
            for (int i = 0; i < Lis_LinePointData.Count; i++)
            {
                if (Lis_LinePointData[i].PointIndex == SelectIndex)
                {
                    // The vertex is taken from the point's current anchoredPosition, so it follows
                    // wherever the drag left the point.
                    Line_Track.SetPosition(Lis_LinePointData[i].PointIndex, Lis_LinePointData[i].Rect_Point.anchoredPosition);
                    return;
                }
            }
        }
    }
    #endregion
}
