/*
 * Turns pointer strokes into physics lines. A press starts a Line cloned from the LineModel
 * template. Each drag adds a point in this object's local space once the pointer is more than 8
 * units from the last accepted point. Release gives the line a polygon collider and turns on its
 * rigidbody. Before a start point or new segment is accepted, the colliders it touches are checked
 * by ColliderMessage type; that check can refuse drawing and also records any rocket, mount point
 * or tips object, which EndDrag hands the finished line to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

using Random = UnityEngine.Random;
using LitJson;

public class DrawLineTool : EffectWidget
{
    private List<Vector2> mLis_LinePos = new List<Vector2>();   //当前绘画的线的顶点的集合
    private List<LineData> mLis_LineData = new List<LineData>();//当前绘画的线的数据
    private List<Line> mLis_Line = new List<Line>();            //全局绘画线的集合
    /// <summary>
    /// Raised after the next finished line and then set to null, so a subscriber has to register
    /// again for each line.
    /// </summary>
    public ED_Void EventDrawLineOver;
    /// <summary>
    /// Receives a length whenever points are added: 20 for a stroke's first point, the new
    /// segment's length for each dragged point, and 0 for each point of a tips line.
    /// </summary>
    public ED_Void_F EventDrawIn;
    /// <summary>
    /// Raised after every finished line and, unlike EventDrawLineOver, stays subscribed.
    /// </summary>
    public ED_Void EventDrawEnd;

    public bool IsEdit;	//是否是编辑器打开

    private Image DrawPen_Image;

    private UGUIEvent DrawMask;
    private CapsuleCollider2D mModel_Collider;
    /// <summary>
    /// Grows by 0.25 on each pen move; its sine sets the pen's tilt.
    /// </summary>
    private float mAngle;

    private int NowLineIndex;                   //当前画线的总长度值
    private float mDensity;                     //密度
    /// <summary>
    /// Non-null from the press that opens a stroke until its release, and every pointer handler
    /// branches on it.
    /// </summary>
    private Line NowLine;                       //当前绘制的线
     
    private LineRenderer mLineRenderer;         //LineRenderer
    /// <summary>
    /// Shows a two-point preview from the last accepted point to the pointer while a segment is
    /// refused.
    /// </summary>
    private LineRenderer mNoDrawLine;           //NoDrawLine

    /// <summary>
    /// Set by CanDrawObj as a side effect of the collision checks, then used and cleared by
    /// EndDrag.
    /// </summary>
    private ObjectRocket sObjectRocket;
    private ObjectMountPoint sObjectMountPoint;
    private ObjectTips sObjectTips;
    #region EffectWidget接口

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();

        // Pointer down, drag and up on this object's UGUIEvent drive the whole stroke cycle.
        DrawMask = gameObject.GetComponent<UGUIEvent>();
        DrawMask.onPointerDown += BeginDrag;
        DrawMask.onDrag += DragMove;
        DrawMask.onPointerUp += EndDrag;

        mLineRenderer = WJUtils.FindComponent<LineRenderer>(gameObject, "LineModel");
        mNoDrawLine = WJUtils.FindComponent<LineRenderer>(gameObject, "NoLine");

        DrawPen_Image = WJUtils.FindComponent<Image>(gameObject, "DrawPen");

        mModel_Collider = WJUtils.FindComponent<CapsuleCollider2D>(gameObject, "model_collider");
        // The template collider's density is reused for every finished line's generated collider.
        mDensity = mModel_Collider.density;
    }

    /// <summary>
    /// Opens a stroke if none is open; a press during an open stroke is handled as a drag.
    /// </summary>
    private void BeginDrag(PointerEventData eventData)
    {
        //创建一条新线画线
        if (NowLine == null)
        {
            mLis_LinePos.Clear();
            mLis_LineData.Clear();

			// The screen point goes to world space through the main camera and then into this
			// transform's local space, which is the space every stored point uses.
			Vector2 stratPos = PositionConvert(eventData.position);

			// The probe radius is 0.3 of the template width, scaled to world units by WorldUnit;
			// for example, width 40 with a scale of 0.01 gives 0.12.
			var col = Physics2D.OverlapCircleAll(transform.localToWorldMatrix.MultiplyPoint(stratPos), WorldUnit() * mLineRenderer.startWidth * 0.3f);

			if (col != null)
			{
				// Any refused collider under the start point cancels the stroke; allowed ones may
				// still record a rocket or mount point for EndDrag.
				if (!CanDrawWhenSpecialObj(col))
				{
					return;
				}
			}

			NowLine = InstantiateLine();
			
            NowLine.sLineRenderer.positionCount = 0;

            mLis_LinePos.Add(stratPos);
            NowLine.sLineRenderer.positionCount = mLis_LinePos.Count;
            NowLine.sLineRenderer.SetPosition(mLis_LinePos.Count - 1, stratPos);

            // The first LineData moves the clone's start marker to the press point and shows it.
            LineData sLineData = new LineData(stratPos, NowLine.Model_StartPoint);
            mLis_LineData.Add(sLineData);

            // A fixed 20 is reported here because no segment exists yet.
            if (EventDrawIn != null)
                EventDrawIn(20f);
		}
        else
        {
            DragMove(eventData);
        }
    }
    private void DragMove(PointerEventData eventData)
    {
        Vector2 nowPos = PositionConvert(eventData.position);

        // Dragging with no open stroke, for example after the start was refused, opens one as soon
        // as the pointer is over no collider.
        if (NowLine == null)
        {
            var col = Physics2D.OverlapCircle(transform.localToWorldMatrix.MultiplyPoint(nowPos), WorldUnit() * mLineRenderer.startWidth * 0.3f);

			if (!col)
			{
                BeginDrag(eventData);
                return;
			}
        }
        else
        {
            // The pen image follows Input.mousePosition rather than the event position.
            PenMove(Input.mousePosition);

            //位移大于n个像素则视为一条新线
            if (mLis_LinePos.Count != 0 && Vector2.Distance(nowPos, mLis_LinePos[mLis_LinePos.Count - 1]) > 8)
            {
                // Distance is measured from the last accepted point, so two moves of 5 units add
                // one point at 10.
                var lastPos = mLis_LinePos[mLis_LinePos.Count - 1];
                var A = (Vector2)L2W(lastPos);
                var B = (Vector2)L2W(nowPos);
                // A ray from the last accepted point to the pointer, in world space, catches
                // obstacles lying between two samples.
                var hit = Physics2D.RaycastAll(A, (B - A).normalized, (B - A).magnitude);

				if (hit != null)
				{
					// When the segment is refused, nothing is stored, so the next drag event tests
					// again from the same last point.
					if (!CanDrawWhenSpecialObj(hit))
					{
						if (!mNoDrawLine.gameObject.activeSelf)
						{
							mNoDrawLine.gameObject.SetActive(true);
						}

						mNoDrawLine.positionCount = 2;
						mNoDrawLine.SetPosition(0, mLis_LinePos[mLis_LinePos.Count - 1]);
						mNoDrawLine.SetPosition(1, nowPos);

						return;
					}
				}

				// An accepted segment hides the refused-segment preview.
				if (mNoDrawLine.gameObject.activeSelf)
				{
					mNoDrawLine.gameObject.SetActive(false);
				}

				mLis_LinePos.Add(nowPos);
                NowLine.sLineRenderer.positionCount = mLis_LinePos.Count;
                NowLine.sLineRenderer.SetPosition(mLis_LinePos.Count - 1, nowPos);

                if (!NowLine.Model_EndPoint.gameObject.activeSelf)
                {
                    NowLine.Model_EndPoint.gameObject.SetActive(true);
                }

                // The end marker follows the newest point.
                NowLine.Model_EndPoint.anchoredPosition = nowPos;

                // The list holds the start point plus the one just added, so index Count - 2
                // exists.
                if (EventDrawIn != null)
                    EventDrawIn(Vector2.Distance(mLis_LinePos[mLis_LinePos.Count - 2], mLis_LinePos[mLis_LinePos.Count - 1]));
            }
        }
    }
    private void EndDrag(PointerEventData eventData)
    {
        // Any refused-segment preview is cleared on release.
        if (mNoDrawLine.gameObject.activeSelf)
        {
            mNoDrawLine.gameObject.SetActive(false);
        }
        
        if (NowLine == null)
        {
            // A press that started no line hands nothing on, so what it touched is forgotten.
            sObjectRocket = null;
            sObjectMountPoint = null;
            sObjectTips = null;
            return;
        }

        if (sObjectTips != null)
        {
            // When the stroke touched a tips object outside the editor, the hand-drawn line is
            // discarded and the stored tips path is drawn in its place, after which the tips
            // object fades out. This comes first, so a rocket or mount point gets the line that
            // stays.
            if (!IsEdit)
            {
                // The material made in InstantiateLine is a runtime object, so it is destroyed
                // separately from the GameObject.
                Destroy(NowLine.sLineRenderer.material);
                Destroy(NowLine.sLineRenderer.gameObject);
                NowLine = null;

                // DrawTipsLine refills the working lists from the tips path, so the copies made
                // below store that path and not the drawn stroke.
                NowLine = DrawTipsLine(sObjectTips.lis_Position);
                sObjectTips.CloseAssistDrawLine();
                sObjectTips.FadeOutAndDestroy(null, 0.3f, Ease.Linear);
                sObjectTips = null;
            }

        }

        if (sObjectRocket != null)
		{
            sObjectRocket.SetTriggerLine(NowLine.Line_Rigidbody);
            sObjectRocket = null;

        }

        if (sObjectMountPoint != null)
        {
            sObjectMountPoint.SetTriggerLine(NowLine.Line_Rigidbody);
            sObjectMountPoint = null;
        }


        // Copies, for the next stroke clears the working lists.
        NowLine.Lis_LineData = new List<LineData>(mLis_LineData);
        NowLine.Lis_LinePos = new List<Vector2>(mLis_LinePos);

        // Collider thickness is the render width minus 15; for example, 40 gives 25, so the
        // physical line is thinner than the drawn one.
        LineTool.TrajectoryCreatePolygonCollider(NowLine.sLineRenderer, NowLine.sLineRenderer.startWidth - 15, mDensity, false);

        // Simulation is switched on only after the collider has been built.
        NowLine.Line_Rigidbody.simulated = true;
        // Finished lines stay in mLis_Line, and clearing NowLine lets the next press open a fresh
        // stroke.
        mLis_Line.Add(NowLine);
        NowLine = null;

        if (EventDrawLineOver != null)
        {
            EventDrawLineOver();
            EventDrawLineOver = null;
        }

        if (EventDrawEnd != null)
        {
            EventDrawEnd();
        }

        // Fades the pen image out over 0.3 seconds.
        PenHide();
    }
    #endregion

    /// <summary>
    /// 特殊物体检测
    /// </summary>
    /// <returns><c>true</c> if drawing is allowed; otherwise, <c>false</c>.</returns>
    /// <param name="colliders">Colliders.</param>
    private bool CanDrawWhenSpecialObj(Collider2D[] colliders)
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            var obj = colliders[i].transform;

			if (!CanDrawObj(obj))
			{
				return false;
			}
        }

        return true;
    }

    /// <summary>
    /// Same rule as the collider overload, applied to every hit along a segment's ray.
    /// </summary>
    private bool CanDrawWhenSpecialObj(RaycastHit2D[] hits)
    {
		for (int i = 0; i < hits.Length; i++)
		{
			var obj = hits[i].transform;

			if (!CanDrawObj(obj))
			{
				return false;
			}
		}

		return true;
    }

	/// <summary>
	/// A collider with no ColliderMessage, or with a type not handled below, refuses drawing. The
	/// Rocket, TipsLine and MountPoint cases read a component from the collider's parent into a
	/// field.
	/// </summary>
	private bool CanDrawObj(Transform Obj)
	{
		var collider = Obj.gameObject.GetComponent<ColliderMessage>();

		if (collider != null)
		{
			switch (collider.mColliderType)
			{
				case ColliderMessage.ColliderType.Rocket:
					sObjectRocket = Obj.parent.gameObject.GetComponent<ObjectRocket>();
					return true;

				case ColliderMessage.ColliderType.AirFan:
					return true;

				//绘画区域禁止绘制：绘画线/销毁边框带/传送带
				case ColliderMessage.ColliderType.Line:
				case ColliderMessage.ColliderType.DestroyBorder:
				case ColliderMessage.ColliderType.Conveyor:
					return false;

				case ColliderMessage.ColliderType.TipsLine:
					// A tips line refuses the segment but is remembered, so releasing an open
					// stroke replaces it with the stored tips path.
					sObjectTips = Obj.parent.gameObject.GetComponent<ObjectTips>();
					return false;

				case ColliderMessage.ColliderType.MountPoint:
					sObjectMountPoint = Obj.parent.gameObject.GetComponent<ObjectMountPoint>();
					return true;

				case ColliderMessage.ColliderType.Antigravity:
					return true;
			}
		}

		return false;
	}

	/// <summary>
    /// 绘制提示线
    /// </summary>
    private Line DrawTipsLine(List<Vector2> lis_pos)
    {
		mLis_LinePos.Clear();
		mLis_LineData.Clear();

		// This local shadows the NowLine field; the caller assigns the result to the field.
		Line NowLine = null;

        for (int i = 0; i < lis_pos.Count; i++)
        {
            if (NowLine == null)
			{
                var Pos1 = lis_pos[i];

				NowLine = InstantiateLine();

                NowLine.sLineRenderer.positionCount = 0;

				mLis_LinePos.Add(Pos1);
				NowLine.sLineRenderer.positionCount = mLis_LinePos.Count;
				NowLine.sLineRenderer.SetPosition(mLis_LinePos.Count - 1, Pos1);

				LineData sLineData = new LineData(Pos1, NowLine.Model_StartPoint);
				mLis_LineData.Add(sLineData);

                // Reports 0 for every point, unlike a drawn stroke.
                if (EventDrawIn != null)
                    EventDrawIn(0);
            }
            else
            {
                var Pos2 = lis_pos[i];

				//位移大于n个像素则视为一条新线
				if (mLis_LinePos.Count != 0 && Vector2.Distance(Pos2, mLis_LinePos[mLis_LinePos.Count - 1]) > 8)
				{
                    if (mNoDrawLine.gameObject.activeSelf)
                    {
                        mNoDrawLine.gameObject.SetActive(false);
                    }

					mLis_LinePos.Add(Pos2);
					NowLine.sLineRenderer.positionCount = mLis_LinePos.Count;
					NowLine.sLineRenderer.SetPosition(mLis_LinePos.Count - 1, Pos2);

					if (!NowLine.Model_EndPoint.gameObject.activeSelf)
					{
						NowLine.Model_EndPoint.gameObject.SetActive(true);
					}

					NowLine.Model_EndPoint.anchoredPosition = Pos2;

                    if (EventDrawIn != null)
                        EventDrawIn(0);
				}
			}
        }

        return NowLine;
    }

    public void PenMove(Vector2 screenPosition)
    {
        // Kills any running fade, which uses the image as its tween id as in PenHide, so the pen
        // stays opaque while moving.
        DOTween.Kill(DrawPen_Image);
        DrawPen_Image.color = new Color(1f, 1f, 1f, 1f);

        // A z of 1 places the pen one unit in front of the camera.
        DrawPen_Image.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 1));
        // Tilt swings between 0 and 30 degrees as mAngle rises; for example, mAngle 1.5 gives
        // about 29.9.
        DrawPen_Image.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Abs(Mathf.Sin(mAngle)) * 30);
        mAngle += 0.25f;

        // The write sound is requested on every drag event of an open stroke.
        Common.PlaySoundEffect("SFX:write");
    }
    public void PenHide()
    {
        DOTween.Kill(DrawPen_Image);
        DrawPen_Image.DOColor(new Color(1f, 1f, 1f, 0f), 0.3f).SetEase(Ease.Linear).SetId(DrawPen_Image);
    }

    /// <summary>
    /// 实例化画笔
    /// </summary>
    /// <returns></returns>
    private Line InstantiateLine()
    {
        Line newLine = new Line();

        // The clone is parented here so its positions share the local space of the stored points.
        LineRenderer newLineRenderer = Instantiate(mLineRenderer, transform);

        // Tagging the clone as Line makes later strokes refuse to cross it.
        newLineRenderer.gameObject.AddComponent<ColliderMessage>().mColliderType = ColliderMessage.ColliderType.Line;
        newLineRenderer.gameObject.SetActive(true);

        // Each line gets its own material instance, which EndDrag destroys if the line is
        // replaced.
        newLineRenderer.material = new Material(Shader.Find("Sprites/Default"));
        newLineRenderer.material.mainTexture = UGUITexture.GetLineTexture("Pen_00");

        RectTransform line = WJUtils.FindComponent<RectTransform>(newLineRenderer.gameObject, "line");
        RectTransform drawstart = WJUtils.FindComponent<RectTransform>(newLineRenderer.gameObject, "DrawStart");
        RectTransform drawend = WJUtils.FindComponent<RectTransform>(newLineRenderer.gameObject, "DrawEnd");
        Rigidbody2D linerigidbody = newLineRenderer.GetComponent<Rigidbody2D>();

        newLine.sLineRenderer = newLineRenderer;
        newLine.Model_Line = line;
        newLine.Model_StartPoint = drawstart;
        newLine.Model_EndPoint = drawend;
        newLine.Line_Rigidbody = linerigidbody;

        return newLine;
    }
    private Vector2 PositionConvert(Vector2 pos)
    {
        // The Vector2 is widened with a z of 0 before ScreenToWorldPoint.
        Vector3 pos1 = Camera.main.ScreenToWorldPoint(pos);
        return transform.InverseTransformPoint(pos1);
    }
    private Vector3 L2W(Vector2 pos)
    {
        return transform.localToWorldMatrix.MultiplyPoint(pos);
    }

    /// <summary>
    /// Returns the world length of one local x unit; a uniform scale of 0.01 gives 0.01. It turns
    /// local widths into physics radii.
    /// </summary>
    private float WorldUnit()
    {
		var A = transform.localToWorldMatrix.MultiplyPoint(Vector2.zero);
		var B = transform.localToWorldMatrix.MultiplyPoint(new Vector2(1f, 0));

		return Vector2.Distance(A, B);
    }


    /// <summary>
    /// 画线的类
    /// </summary>
    private class Line
    {
        public int Index;

        public LineRenderer sLineRenderer;      // line渲染
        public RectTransform Model_Line;        // line预制体
        public RectTransform Model_StartPoint;  // point预制体
        public RectTransform Model_EndPoint;    // point1预制体
        public Rigidbody2D Line_Rigidbody;      // 画线刚体

        public List<LineData> Lis_LineData = new List<LineData>();
        public List<Vector2> Lis_LinePos = new List<Vector2>();

        /// <summary>
        /// Moves the whole rendered line by setting its RectTransform's anchored position.
        /// </summary>
        public void SetLinePos(Vector2 line_pos)
        {
            sLineRenderer.GetComponent<RectTransform>().anchoredPosition = line_pos;
        }
    }

    /// <summary>
    /// 线的数据信息
    /// </summary>
    private class LineData
    {
        public int LineIndex = 0;                   // 当前线的长度

        public RectTransform Rect_StartPoint;       // 起始点
        public RectTransform Rect_Line;             // line
        public RectTransform Rect_EndPoint;         // 结束点

        public BoxCollider2D Line_Collider;         // 线的碰撞体

        /// <summary>
        /// Start and end both refer to the same marker, which is moved to the point and shown.
        /// </summary>
        public LineData(Vector2 pos, RectTransform startPoint)
        {
            LineIndex = 0;

            Rect_StartPoint = startPoint;
            Rect_EndPoint = startPoint;

            Rect_StartPoint.anchoredPosition = pos;
            Rect_StartPoint.gameObject.SetActive(true);
        }
        /// <summary>
        /// Clones the line template under the parent, rotates it to the angle and stretches it to
        /// the length; the box collider is centred at half the length, so length 100 gives offset
        /// 50 and width 100.
        /// </summary>
        public LineData(int index, float length, float angle, RectTransform line, RectTransform parent)
        {
            LineIndex = 0;

            Rect_Line = Instantiate(line, parent.transform);
            Rect_Line.gameObject.SetActive(true);
            Rect_Line.name = string.Empty + index;

            Rect_Line.transform.parent = parent.transform;

            Rect_Line.transform.localEulerAngles = new Vector3(0, 0, angle);

            Rect_Line.anchoredPosition = Vector2.zero;
            Rect_Line.sizeDelta = new Vector2(length, Rect_Line.sizeDelta.y);

            Line_Collider = Rect_Line.GetComponent<BoxCollider2D>();
            Line_Collider.offset = new Vector2(Rect_Line.sizeDelta.x * 0.5f, 0);
            Line_Collider.size = Rect_Line.sizeDelta;

            Rect_EndPoint = WJUtils.FindComponent<RectTransform>(Rect_Line.gameObject, "line_end");
        }

        /// <summary>
        /// Lengthens the segment and re-centres its collider, so the collider still starts at the
        /// segment's origin.
        /// </summary>
        public void AddLength(float length)
        {
            Rect_Line.sizeDelta = new Vector2(Rect_Line.sizeDelta.x + length, Rect_Line.sizeDelta.y);
            Line_Collider.offset = new Vector2(Rect_Line.sizeDelta.x * 0.5f, 0);
            Line_Collider.size = Rect_Line.sizeDelta;
        }
    }
}
