/*
 * Builds a drawn line from its JSON record. The "vec" points feed a LineRenderer, and optional
 * flags add a collider, an inactive Rigidbody2D, visibility, rotation and a textured material.
 * Awake finds the renderer objects and Start parses the data, so Json_LineData must be set before
 * Start runs. A 2D copy of the points is kept for the polygon collider; for ring lines it is
 * replaced by a generated circle. The rigidbody is only simulated once OpenRigidbody is called.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using System;

public class ObjectLine : EffectWidget
{
    public JsonData Json_LineData;
    LineRenderer uLineRenderer;
    RectTransform rLineRenderer;

    /// <summary>
    /// Same points as mLis_Position: the 3D array feeds the renderer and the 2D one feeds the
    /// polygon collider.
    /// </summary>
    Vector3[] mLis_Position;
    Vector2[] mLis_Position2D;

    List<Collider2D> mLis_LineRect = new List<Collider2D>();
    PolygonCollider2D cPolygonCollider2D;
    Rigidbody2D sRigidbody2D;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();

        InitUI();
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        InitData();
    }

    void InitUI()
    {
        uLineRenderer = WJUtils.FindComponent<LineRenderer>(gameObject, "Line");
        rLineRenderer = WJUtils.FindComponent<RectTransform>(gameObject, "Line");
    }

    void InitData()
    {
        string lineTexture = Json_LineData["texture"].ToString();
        EditDrawLine.LineType lineType = (EditDrawLine.LineType)int.Parse(Json_LineData["type"].ToString());
        bool isLoop = int.Parse(Json_LineData["loop"].ToString()) == 1;
        bool haveCollider = int.Parse(Json_LineData["collider"].ToString()) == 1;
        bool haveRigidbody = int.Parse(Json_LineData["rigidbody"].ToString()) == 1;
        int isMove = int.Parse(Json_LineData["move"].ToString());
        bool showLine = int.Parse(Json_LineData["showline"].ToString()) == 1;
        float lineRotate = float.Parse(Json_LineData["rotate"].ToString());
        float lineWitdh = float.Parse(Json_LineData["linewidth"].ToString());
        float lineRadius = float.Parse(Json_LineData["lineradius"].ToString());

        string[] p_linePosition = Json_LineData["linepos"].ToString().Split('|');

        string[] p_vec = Json_LineData["vec"].ToString().Split('|');

        List<Vector2> Lis_PointPosition = new List<Vector2>();

        // "vec" is a flat x|y|x|y list, and the body advances i a second time, so each pass reads
        // one pair. The Length - 1 bound drops an unpaired last entry: "1|2|3" gives the single
        // point (1,2), and a trailing separator as in "1|2|" leaves an empty last entry that is
        // skipped the same way.
        for (int i = 0; i < p_vec.Length - 1; i++)
        {
            float x = float.Parse(p_vec[i]);
            i++;
            float y = float.Parse(p_vec[i]);
            Lis_PointPosition.Add(new Vector2(x, y));
        }

        mLis_Position = new Vector3[Lis_PointPosition.Count];
        mLis_Position2D = new Vector2[Lis_PointPosition.Count];

        for (int i = 0; i < Lis_PointPosition.Count; i++)
        {
            // Vector2 converts to Vector3 with z = 0.
            mLis_Position[i] = Lis_PointPosition[i];
            mLis_Position2D[i] = Lis_PointPosition[i];
        }

        if (lineType == EditDrawLine.LineType.CircleRing)
        {
            // Ring colliders ignore the drawn points and use a circle that reaches the outer edge
            // of the stroke. For example, width 10 and radius 50 give radius 55, with 100 passed
            // as the point count.
            mLis_Position2D = LineTool.GetDrawCircleCollider(lineWitdh * 0.5f + lineRadius, 100);
        }

        uLineRenderer.positionCount = mLis_Position.Length;
        uLineRenderer.SetPositions(mLis_Position);
        uLineRenderer.startWidth = lineWitdh;
        uLineRenderer.endWidth = lineWitdh;
        uLineRenderer.loop = isLoop;

        // "linepos" is "x|y" and moves the Line object as a whole, not the individual points.
        rLineRenderer.anchoredPosition = new Vector2(float.Parse(p_linePosition[0]), float.Parse(p_linePosition[1]));

        // Runs after the width is set because LineCollider reads uLineRenderer.startWidth.
        if (haveCollider)
        {
            LineCollider(lineType, isLoop);
        }

        if (haveRigidbody)
        {
            LineRigidbody();
        }

        uLineRenderer.enabled = showLine;
        rLineRenderer.localEulerAngles = new Vector3(0, 0, lineRotate);

        LineTexture(lineTexture);
    }

    void LineCollider(EditDrawLine.LineType objtype, bool isloop = false)
    {
        // Line and CircleLine get a stroke-shaped collider from LineTool, sized by the renderer
        // width and the loop flag. Every other type gets one polygon path from mLis_Position2D,
        // which for CircleRing is the generated circle.
        if (objtype == EditDrawLine.LineType.Line || objtype == EditDrawLine.LineType.CircleLine)
        {
            LineTool.TrajectoryCreateCollider(uLineRenderer, uLineRenderer.transform, uLineRenderer.startWidth, 1, isloop);
        }
        else
        {
            cPolygonCollider2D = uLineRenderer.gameObject.AddComponent<PolygonCollider2D>();
            cPolygonCollider2D.pathCount = 1;
            cPolygonCollider2D.SetPath(0, mLis_Position2D);
        }
    }

    void LineRigidbody()
    {
        // Added with simulation off so the line stays still until OpenRigidbody. useAutoMass lets
        // the mass follow the attached colliders.
        sRigidbody2D = uLineRenderer.gameObject.AddComponent<Rigidbody2D>();
        sRigidbody2D.simulated = false;
        sRigidbody2D.useAutoMass = true;
    }

    void LineTexture(string textureName = "component")
    {
        // The current material is destroyed before the new one replaces it, so it is not left
        // alive once the renderer stops using it.
        Destroy(uLineRenderer.material);
        uLineRenderer.material = new Material(Shader.Find("UI/Unlit/Detail"));
        uLineRenderer.material.mainTexture = UGUITexture.GetLineTexture(textureName);
    }

    public void OpenRigidbody()
    {
        // Does nothing when the JSON did not request a rigidbody.
        if (sRigidbody2D != null)
        {
            sRigidbody2D.simulated = true;
        }
    }
}
