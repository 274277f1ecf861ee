/*
 * Reads the line's settings from Json_LineData in Start, after Awake has looked up the
 * LineRenderer and RectTransform of the object named Line in this hierarchy. InitData fills the
 * renderer with the curve first, then adds the requested collider and body, then sets visibility,
 * rotation and material. OpenRigidbody later sets the body, if one was made, to simulated.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Curved line built from level JSON: 100 points on the Bezier curve from "start" to "end" pulled
/// by "beziera" (as the editor draws it), an optional collider, and an optional rigid body kept
/// unsimulated until OpenRigidbody.
/// </summary>
public class ObjectTrajectory : EffectWidget
{
    public JsonData Json_LineData;
    LineRenderer uLineRenderer;
    RectTransform rLineRenderer;
    Rigidbody2D sRigidbody2D;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();

        uLineRenderer = WJUtils.FindComponent<LineRenderer>(gameObject, "Line");
        rLineRenderer = WJUtils.FindComponent<RectTransform>(gameObject, "Line");
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        InitData();
    }

    void InitData()
    {
        string lineTexture = Json_LineData["texture"].ToString();
        // A flag counts as set only when its value is exactly 1, and a value that is not an
        // integer makes int.Parse throw.
        bool haveCollider = int.Parse(Json_LineData["collider"].ToString()) == 1;
        bool haveRigidbody = int.Parse(Json_LineData["rigidbody"].ToString()) == 1;
        bool showLine = int.Parse(Json_LineData["showline"].ToString()) == 1;
        float lineRotate = float.Parse(Json_LineData["rotate"].ToString());
        float lineWitdh = float.Parse(Json_LineData["linewidth"].ToString());
        Vector2 linePosition = Point("linepos");
        Vector2 start = Point("start");
        Vector2 beziera = Point("beziera");
        Vector2 end = Point("end");

        // Both control points are beziera, so the one point pulls the whole curve.
        Bezier bezier = new Bezier(start, beziera, beziera, end);
        uLineRenderer.positionCount = 100;
        // i runs from 1 to 100, so the times are 0.01 through 1.00 and the last sample is at time
        // 1.
        for (int i = 1; i <= 100; i++)
        {
            uLineRenderer.SetPosition(i - 1, bezier.GetPointAtTime(i * 0.01f));
        }
        uLineRenderer.startWidth = lineWitdh;
        uLineRenderer.endWidth = lineWitdh;
        rLineRenderer.anchoredPosition = linePosition;

        if (haveCollider)
        {
            // The collider is made after the points and width are in place and before the rotation
            // is applied.
            LineTool.TrajectoryCreateCollider(uLineRenderer, uLineRenderer.transform, uLineRenderer.startWidth, 1, false);
        }
        if (haveRigidbody)
        {
            // Body starts unsimulated so the line stays put until OpenRigidbody.
            sRigidbody2D = uLineRenderer.gameObject.AddComponent<Rigidbody2D>();
            sRigidbody2D.simulated = false;
            sRigidbody2D.useAutoMass = true;
        }

        uLineRenderer.enabled = showLine;
        rLineRenderer.localEulerAngles = new Vector3(0, 0, lineRotate);

        // Reading material returns the renderer's own instance, which is destroyed here before the
        // replacement is assigned.
        Destroy(uLineRenderer.material);
        uLineRenderer.material = new Material(Shader.Find("UI/Unlit/Detail"));
        uLineRenderer.material.mainTexture = UGUITexture.GetLineTexture(lineTexture);
    }

    /// <summary>
    /// A point stored as "x|y".
    /// </summary>
    Vector2 Point(string key)
    {
        // For example, "120|-35.5" gives (120, -35.5), and fewer than two parts throws.
        string[] xy = Json_LineData[key].ToString().Split('|');
        return new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
    }

    public void OpenRigidbody()
    {
        // This is null when the level asked for no rigid body, so the call then does nothing.
        if (sRigidbody2D != null)
        {
            sRigidbody2D.simulated = true;
        }
    }
}
