/*
 * Builds a solid shape from JSON and gives it one physical behaviour. InitData parses size,
 * position, rotation, shape, behaviour and an optional path of points. LineCollider then adds the
 * drawing component and the matching 2D collider, before LineAttribute configures the behaviour,
 * which in several cases needs that collider. Behaviours include tagging the collider, hinging it
 * on an axle, swapping its physics material, or driving it along the path. FixedUpdate spins
 * FixedRotation shapes and steps MovePos for Move shapes, and OpenRigidbody gives Gravity shapes
 * their body.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ObjectSolid : EffectWidget
{
    public JsonData Json_LineData;

    private RectTransform ObjIcon;
    private ImageDrawBase sImageDrawBase;

    private Collider2D cCollider;

    private List<Collider2D> mLis_LineRect = new List<Collider2D>();
    private RawImageMove sRawImageMove;
    private Rigidbody2D sRigidbody2D;
    /// <summary>
    /// Index of the path point currently targeted. -1 means MovePos has not run yet.
    /// </summary>
    private int index = -1;

    private Vector2 startposition = Vector2.zero;
    private Vector2 targetpostion = Vector2.zero;

    private int fRotate_Directio;
    private float fRotate_Time;
    private float fMove_Speed;
    private List<Vector2> mLis_Position=new List<Vector2>();
    /// <summary>
    /// Only decides whether InitLine draws a closing segment. MovePos detects a closed path by
    /// comparing the first and last points instead.
    /// </summary>
    private bool IsLoop;
    private bool Isforward = true;

    private EditSolidObj.ObjType E_LineType;
    private EditSolidObj.AttributeType E_AttributeType;

    private float mRotate;
    private Vector2 mSize;
    private Vector2 mPosint;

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
        ObjIcon = WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon");
    }

    private void InitData()
    {
        string texture = Json_LineData["texture"].ToString();
        string[] size = Json_LineData["size"].ToString().Split('|');
        string[] pos = Json_LineData["pos"].ToString().Split('|');
        mRotate = float.Parse(Json_LineData["rotate"].ToString());
        E_AttributeType = (EditSolidObj.AttributeType)int.Parse(Json_LineData["functiontype"].ToString());
        E_LineType = (EditSolidObj.ObjType)int.Parse(Json_LineData["type"].ToString());
        IsLoop = int.Parse(Json_LineData["loop"].ToString()) == 1;
        fRotate_Directio = int.Parse(Json_LineData["rot_directio"].ToString());
        fRotate_Time = float.Parse(Json_LineData["rot_time"].ToString());
        fMove_Speed = float.Parse(Json_LineData["move_speed"].ToString());

        string[] vec = Json_LineData["vec"].ToString().Split('|');
        // Values are consumed in x|y pairs, and an odd trailing value is ignored. For example,
        // 0|0|100|0|100 yields two points.
        for (int i = 0; i < vec.Length - 1; i += 2)
        {
            float x = float.Parse(vec[i]);
            float y = float.Parse(vec[i + 1]);
            mLis_Position.Add(new Vector2(x, y));
        }
        mSize = new Vector2(float.Parse(size[0]), float.Parse(size[1]));
        mPosint = new Vector2(float.Parse(pos[0]), float.Parse(pos[1]));

        // The configured size is applied as scale, so the triangle path's -0.5..0.5 coordinates
        // grow with it.
        ObjIcon.localScale = mSize;
        ObjIcon.anchoredPosition = mPosint;
        // LineCollider must run first, because the FixedRotation, Pitfall and Spring cases set
        // values on cCollider.
        LineCollider(E_LineType, texture);
        LineAttribute(E_AttributeType);
        ObjIcon.localEulerAngles = new Vector3(0, 0, mRotate);

        if (sRawImageMove == null)
        {
            sRawImageMove = ObjIcon.gameObject.AddComponent<RawImageMove>();
            sRawImageMove.VerticalSpeed = 0;
            sRawImageMove.NeedMoveUV = true;
            sRawImageMove.NeedSelfAdaption = true;
        }
    }

    void LineCollider(EditSolidObj.ObjType type, string textureName)
    {
        // Only these three shapes assign sImageDrawBase and cCollider, which the TextureName
        // assignment below and LineAttribute use.
        switch (type)
        {
            case EditSolidObj.ObjType.Triangle:
                sImageDrawBase = ObjIcon.gameObject.AddComponent<TriangleImgaeDraw>();
                cCollider = ObjIcon.gameObject.AddComponent<PolygonCollider2D>();
                PolygonCollider2D pc = (PolygonCollider2D)cCollider;
                int count = 1;
                // Triangle outline in local units, as one path of three points: apex at top centre
                // and base corners at the bottom.
                Vector2[] paths = new Vector2[3];
                paths[0] = new Vector2(0, 0.5f);
                paths[1] = new Vector2(0.5f, -0.5f);
                paths[2] = new Vector2(-0.5f, -0.5f);
                pc.pathCount = count;
                pc.SetPath(0, paths);
                break;
            case EditSolidObj.ObjType.Circle:
                sImageDrawBase = ObjIcon.gameObject.AddComponent<CircleImageDraw>();
                cCollider = ObjIcon.gameObject.AddComponent<CircleCollider2D>();
                break;
            case EditSolidObj.ObjType.Rectangle:
                sImageDrawBase = ObjIcon.gameObject.AddComponent<ImageDrawBase>();
                 cCollider = ObjIcon.gameObject.AddComponent<BoxCollider2D>();

                break;
        }
        sImageDrawBase.TextureName = textureName;
    }

    void LineAttribute(EditSolidObj.AttributeType type)
    {
        switch (type)
        {
            case EditSolidObj.AttributeType.Gravity:
                ColliderMessage colmessage = ObjIcon.gameObject.AddComponent<ColliderMessage>();
                colmessage.mColliderType = ColliderMessage.ColliderType.GravitySolid;
                break;
            case EditSolidObj.AttributeType.Seesaw:
                // The hinge is taken from ObjIcon rather than added, and joined to the body on its
                // child named axle. The icon child is then moved onto the shape's position.
                HingeJoint2D mHingeJoint2D = ObjIcon.GetComponent<HingeJoint2D>();
                Rigidbody2D axle = WJUtils.FindComponent<Rigidbody2D>(ObjIcon.gameObject, "axle");
                mHingeJoint2D.connectedBody = axle;
                WJUtils.FindComponent<RectTransform>(gameObject, "icon").anchoredPosition = ObjIcon.anchoredPosition;
                break;
            case EditSolidObj.AttributeType.FixedRotation:
                // Swaps in the Rotate physics material and moves the sp_fixedpoint marker onto the
                // shape. The spinning itself happens in FixedUpdate.
                cCollider.sharedMaterial = Resources.Load<PhysicsMaterial2D>("PhysicsMaterial2D/Rotate");
                WJUtils.FindComponent<RectTransform>(gameObject, "sp_fixedpoint").anchoredPosition = ObjIcon.anchoredPosition;
                break;
            case EditSolidObj.AttributeType.Move:
                // Uses a Rigidbody2D already on ObjIcon, which MovePos drives by setting its
                // velocity, then draws the path.
                sRigidbody2D = ObjIcon.gameObject.GetComponent<Rigidbody2D>();
                InitLine();
                break;
            case EditSolidObj.AttributeType.Pitfall:
                ColliderMessage colmessage2 = cCollider.gameObject.AddComponent<ColliderMessage>();
                colmessage2.mColliderType = ColliderMessage.ColliderType.DiePitfall;
                break;
            case EditSolidObj.AttributeType.Spring:
                PhysicsMaterial2D material = Resources.Load<PhysicsMaterial2D>("PhysicsMaterial2D/Spring");
                cCollider.sharedMaterial = material;
                break;
        }
    }

    /// <summary>
    /// 在重力触发后打开刚体
    /// </summary>
    public void OpenRigidbody()
    {
        AddRigidbody();
    }

    private void AddRigidbody()
    {
        switch (E_AttributeType)
        {
            case EditSolidObj.AttributeType.Gravity:
                //1.加个刚体
                sRigidbody2D = ObjIcon.gameObject.AddComponent<Rigidbody2D>();
                sRigidbody2D.simulated = true;
                sRigidbody2D.useAutoMass = true;
                break;
            case EditSolidObj.AttributeType.Move:
                sRigidbody2D = ObjIcon.gameObject.GetComponent<Rigidbody2D>();
                break;
        }
    }

    void InitLine()
    {
        // Draws one segment per consecutive pair of points, plus a closing segment when IsLoop is
        // set. Points A, B, C with loop give AB, BC, CA, and fewer than two points draw nothing.
        Vector3 start = Vector3.zero;
        for (int i = 0; i < mLis_Position.Count; i++)
        {
            if (i == 0)
            {
                start = mLis_Position[i];
            }
            else
            {
                NewMoveLine(start, mLis_Position[i]);
                start = mLis_Position[i];
                if (i == mLis_Position.Count - 1 && IsLoop)
                {
                    NewMoveLine(mLis_Position[i], mLis_Position[0]);
                }
            }
        }
    }

    void NewMoveLine(Vector2 a, Vector2 b)
    {
        // Each segment is a new child line in local space, 8 units wide, with its texture tiled
        // once per width. An 80-unit segment gets scale 10.
        LineRenderer lr = new GameObject("Line").AddComponent<LineRenderer>();
        lr.material = new Material(Shader.Find("Custom/Puzzle Line"));
        lr.alignment = LineAlignment.Local;
        lr.sortingLayerName = "LevelLine";
        lr.widthMultiplier = 8;
        lr.material.mainTexture = Resources.Load<Texture>("UI/Texture/Line/MoveQuadLine");
        lr.useWorldSpace = false;
        lr.transform.SetParent(this.transform, false);
        lr.positionCount = 2;
        lr.SetPosition(0, a);
        lr.SetPosition(1, b);
        float dis = Vector3.Distance(a, b);
        lr.material.mainTextureScale = new Vector2(dis / lr.widthMultiplier, 1);
    }

    private bool Isbegin;
    void FixedUpdate()
    {
        switch (E_AttributeType)
        {
            case EditSolidObj.AttributeType.FixedRotation:
                // Inside FixedUpdate, Time.deltaTime equals the fixed step. Direction 1, rot_time
                // 2 and a 0.02 s step turn the shape 2 degrees per step (100 per second), and a
                // negative direction reverses the spin.
                ObjIcon.transform.Rotate(0, 0, fRotate_Directio * Time.deltaTime * fRotate_Time * 50);
                break;
            case EditSolidObj.AttributeType.Move:
                MovePos();
                break;
        }
    }

    private void MovePos()
    {
        // With one point the shape is pinned there, and with none it does not move.
        if (mLis_Position.Count < 2)
        {
            if (mLis_Position.Count == 1)
            {
                ObjIcon.anchoredPosition = mLis_Position[0];
            }
            return;
        }

        // On the first call the shape snaps to point 0 and aims at point 1 at move_speed. For
        // example, (0,0) to (0,50) at speed 3 gives velocity (0,3).
        if (index == -1)
        {
            index = 0;
            ObjIcon.anchoredPosition = mLis_Position[index];
            index++;
            startposition = ObjIcon.anchoredPosition;
            targetpostion = mLis_Position[index];
            velocity = (targetpostion - startposition).normalized;
            Debug.Log(velocity);
            velocity *= fMove_Speed;
            Debug.Log(velocity);
        }
        nowDis = Vector3.Distance(ObjIcon.anchoredPosition, targetpostion);
        // While the distance keeps shrinking the shape is still approaching. Velocity is set once
        // per leg, and again if the body has come to rest.
        if (nowDis <= lastDis)
        {
            lastDis = nowDis;
            if (!SetNewVelocity || sRigidbody2D.velocity == Vector2.zero)
            {
                sRigidbody2D.velocity = velocity;
                SetNewVelocity = true;
            }
        }
        else
        {
            // The distance grew, so the target was passed. The shape snaps onto the target and
            // picks the next point in the current direction.
            ObjIcon.anchoredPosition = targetpostion;
            if (Isforward)
            {
                index++;
            }
            else
            {
                index--;
            }
            // Past the last point, a path whose last point equals the first continues at point 1;
            // otherwise it turns back toward Count-2. Below zero it turns forward to point 1. For
            // (0,0),(100,0),(100,100) the order is 0,1,2,1,0,1 and so on.
            if (index >= mLis_Position.Count)
            {
                index = mLis_Position.Count - 1;
                if (mLis_Position[index] == mLis_Position[0])
                {
                    index = 1;
                }
                else
                {
                    index = mLis_Position.Count - 2;
                    Isforward = false;
                }
            }
            else if (index < 0)
            {
                Isforward = true;
                index = 1;
            }
            startposition = ObjIcon.anchoredPosition;
            targetpostion = mLis_Position[index];

            velocity = (targetpostion - startposition).normalized * fMove_Speed;
            SetNewVelocity = false;
            // Resets the closest-distance record so the first check on the new leg counts as
            // approaching.
            lastDis = 9999f;
        }
    }

    Vector2 velocity = Vector2.zero;
    /// <summary>
    /// Smallest distance to the target seen on the current leg. The starting value of 9999 is above
    /// any expected distance.
    /// </summary>
    float lastDis = 9999f;
    private bool SetNewVelocity;
    private float nowDis;
}
