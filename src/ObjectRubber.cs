/*
 * Draws a straight elastic line between two configured points and makes it twang when the player's
 * ball hits it. InitData reads the JSON once to set the endpoints, a midpoint control point, the
 * line texture and a thin box collider along the segment. A hit, or the X key, calls StartEffect,
 * which chains two DOTween tweens on Movex: a fast pull of the midpoint's y, then an elastic
 * return. Each tween update copies Movex into mark2.y and redraws the line as a Bezier curve,
 * while IsEffecting blocks overlapping runs.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ObjectRubber : EffectWidget
{
    public JsonData Json_LineData;

    private LineRenderer uLineRenderer;
    private RectTransform rLineRenderer;
    private Image start_pos;
    private Image end_pos;
    private Image sp_collider;

    /// <summary>
    /// Pull distance for the midpoint. Each hit sets its sign, and StartEffect subtracts it, so 30
    /// lowers mark2.y by 30 and -30 raises it.
    /// </summary>
    private float offset = 30;
    private float Movex;

    /// <summary>
    /// Bezier endpoints and middle control point in line space. mark2 starts at the segment
    /// midpoint, and only its y is animated.
    /// </summary>
    private Vector3 mark1;
    private Vector3 mark2;
    private Vector3 mark3;

    float startPos;
    float endPos;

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

    private void InitUI()
    {
        uLineRenderer = WJUtils.FindComponent<LineRenderer>(gameObject, "Line");
        rLineRenderer = WJUtils.FindComponent<RectTransform>(gameObject, "Line");
        start_pos = WJUtils.FindComponent<Image>(gameObject, "start_pos");
        end_pos = WJUtils.FindComponent<Image>(gameObject, "end_pos");
        sp_collider = WJUtils.FindComponent<Image>(gameObject, "collider");
        ColliderMessage cm = WJUtils.FindComponent<ColliderMessage>(gameObject, "collider");
        cm.ED_CollisionEnter2D += CollisionSpring;
    }

    void CollisionSpring(Collision2D ball, ColliderMessage self)
    {
        if (ball.gameObject.GetComponent<ColliderMessage>().mColliderType == ColliderMessage.ColliderType.PlayerBall)
        {
            Vector3 a = sp_collider.transform.TransformDirection(Vector3.up);
            Vector3 v = ball.transform.position - sp_collider.transform.position;//小球的向量
            //点乘
            if (Vector3.Dot(a, v) < 0)
            {
                Debug.Log("1");
                offset = -30f;
            }
            else
            {
                Debug.Log("2");
                offset = 30f;
            }
            StartEffect();
        }
    }

    private void InitData()
    {
        string texture = Json_LineData["texture"].ToString();
        float rotate = float.Parse(Json_LineData["rotate"].ToString());
        string[] linepos = Json_LineData["linepos"].ToString().Split('|');
        string[] start = Json_LineData["start"].ToString().Split('|');
        string[] end = Json_LineData["end"].ToString().Split('|');

        Vector2 startvec2 = new Vector2(float.Parse(start[0]), float.Parse(start[1]));
        Vector2 vec2end = new Vector2(float.Parse(end[0]), float.Parse(end[1]));
        mark1 = startvec2;
        // Midpoint example: start 0|0 and end 200|40 give mark2 (100, 20), with z left at 0.
        mark2.x = (startvec2.x + vec2end.x) / 2;
        mark2.y = (startvec2.y + vec2end.y) / 2;
        mark3 = vec2end;

        uLineRenderer.positionCount = 2;
        uLineRenderer.SetPosition(0, startvec2);
        uLineRenderer.SetPosition(1, vec2end);
        uLineRenderer.loop = false;
        rLineRenderer.anchoredPosition = new Vector2(float.Parse(linepos[0]), float.Parse(linepos[1]));
        // The collider is centred on the segment, turned to its angle from +x and sized to its
        // length by 20, so it covers only the straight rest position.
        sp_collider.rectTransform.anchoredPosition = (vec2end + startvec2) * 0.5f;
        sp_collider.rectTransform.localEulerAngles = new Vector3(0, 0, WJUtils.CalcIncludedAngle(new Vector2(1, 0), (vec2end - startvec2).normalized));
        sp_collider.rectTransform.sizeDelta = new Vector2(Vector2.Distance(vec2end, startvec2), 20);
        sp_collider.GetComponent<BoxCollider2D>().size = sp_collider.rectTransform.sizeDelta;
        rLineRenderer.localEulerAngles = new Vector3(0, 0, rotate);
        // This call must come after the SetPosition calls, because LineTexture scales the texture
        // by the distance between points 0 and 1.
        LineTexture(texture);
        start_pos.rectTransform.anchoredPosition = uLineRenderer.GetPosition(0);
        end_pos.rectTransform.anchoredPosition = uLineRenderer.GetPosition(uLineRenderer.positionCount - 1);
    }

    void LineTexture(string textureName = "component")
    {
        Destroy(uLineRenderer.material);
        uLineRenderer.material = new Material(Shader.Find("UI/Unlit/Detail"));
        uLineRenderer.material.mainTexture = UGUITexture.GetLineTexture(textureName);
        float dis = Vector3.Distance(uLineRenderer.GetPosition(0), uLineRenderer.GetPosition(1));
        // The texture tiles once per line width of length. A 200-unit line at width multiplier 10
        // gets scale 20.
        uLineRenderer.material.mainTextureScale = new Vector2(dis / uLineRenderer.widthMultiplier, 1);
    }

    private void Update()
    {
        if (Input.GetKeyDown("x"))
        {
            StartEffect();
        }
    }

    bool IsEffecting;

    public void StartEffect()
    {
        if (IsEffecting)
        {
            return;
        }
        IsEffecting = true;
        // Each run starts from the current mark2.y and stores it as startPos, so the elastic
        // return lands where the pull began.
        Movex = mark2.y;
        startPos = Movex;
        endPos = Movex - offset;
        Tween a = DOTween.To(() => Movex, x => Movex = x, endPos, 0.1f).SetEase(Ease.OutQuart);
        a.onUpdate += MoveXUpdate;
        a.onComplete += MoveXUpdateFinish;
    }

    void MoveXUpdate()
    {
        mark2.y = Movex;
        Draw();
    }

    void MoveXUpdateFinish()
    {
        Tween a = DOTween.To(() => Movex, x => Movex = x, startPos, 0.2f).SetEase(Ease.OutElastic);
        a.onUpdate += EndEffectUpdate;
        a.onComplete += EndEffectUpdateFinish;
    }

    void EndEffectUpdate()
    {
        mark2.y = Movex;
        Draw();
    }

    void EndEffectUpdateFinish()
    {
        // IsEffecting is cleared only after the return tween ends, so hits during either stage are
        // ignored.
        IsEffecting = false;
    }

    void Draw()
    {
        // Both inner control points sit at mark2, so the cubic curve bends toward the pulled
        // midpoint.
        Bezier bezier = new Bezier(mark1, mark2, mark2, mark3);
        Vector3[] path = new Vector3[40];
        // Samples 40 points. i=1 uses t=0.01, then i=2..40 use t=0.05 up to 1.0 in steps of 0.025,
        // so the last point is exactly mark3.
        for (int i = 1; i <= 40; i++)
        {
            Vector3 pos;
            if (i == 1)
            {
                pos = bezier.GetPointAtTime((float)(i * 0.01));
            }
            else
            {
                pos = bezier.GetPointAtTime((float)(i * 0.025));
            }
            path[i - 1] = pos;
        }
        uLineRenderer.positionCount = path.Length;
        uLineRenderer.SetPositions(path);
    }
}
