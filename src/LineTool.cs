/*
 * Builds 2D physics colliders that follow a LineRenderer's points, plus the angle helpers they
 * rely on. TrajectoryCreateCollider creates one capsule per segment under a given parent.
 * TrajectoryCreatePolygonCollider rewrites the PolygonCollider2D already on the line's GameObject
 * with an outline offset half a width to each side, using GetAngleMin and V3RotateAround to place
 * a mitered point at every corner. With isLoop set, both builders also cover the segment from the
 * last point back to the first. The remaining helpers compute signed turn angles, their half-angle
 * sine and tangent, a perpendicular direction and a closed ring of circle points; the collider
 * builders do not call them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// lineRenderer生成collider2d碰撞器
/// </summary>
public class LineTool : MonoBehaviour
{

    /// <summary>
    /// lineRenderer生成碰撞体
    /// </summary>
    public static List<Collider2D> TrajectoryCreateCollider(LineRenderer lineRenderer, Transform parent, float width, float density = 1f,bool isLoop=false)
    {
        // Copies all positions at once. With fewer than two positions the loop below never runs
        // and an empty list is returned.
        Vector3[] vector3s = new Vector3[lineRenderer.positionCount];
        lineRenderer.GetPositions(vector3s);
        List<Collider2D> colliders = new List<Collider2D>();
        // Each pair i, i+1 becomes one newly created GameObject with a capsule, so n points give
        // n-1 colliders, or n with isLoop; the caller owns destroying them.
        for (int i = 0; i < vector3s.Length-1; i++)
        {
            // Assigning to Vector2 drops z, and the points are later used directly as local
            // coordinates under parent.
            Vector2 p1 = vector3s[i];
            Vector2 p2 = vector3s[i+1];
            CapsuleCollider2D c2d = new GameObject("cc2d").AddComponent<CapsuleCollider2D>();
            // Length is the segment length plus the line's start width, so neighbouring capsules
            // overlap at shared points; e.g. points 3 apart with startWidth 0.5 give a capsule 3.5
            // long and width tall.
            c2d.size = new Vector2(Vector2.Distance(p1, p2) + lineRenderer.startWidth, width);
            c2d.direction = CapsuleDirection2D.Horizontal;
            colliders.Add(c2d);
            // Parent is set first and the local scale, position and rotation afterwards, so these
            // values are in parent space; with scale one the capsule is scaled only by the parent.
            Transform t = c2d.transform;
            t.parent = parent;
            t.localScale = Vector3.one;
            // Centred on the segment midpoint; the rotation from WJUtils.CalcIncludedAngle against
            // +x turns the horizontal capsule along the segment.
            t.localPosition = (p1 + p2) * 0.5f;
            t.localRotation = Quaternion.Euler(0, 0, WJUtils.CalcIncludedAngle(new Vector2(1, 0), ((p2 - p1).normalized)));
            c2d.density = density;
            // On the last regular segment a closing capsule from the last point back to point 0 is
            // added the same way; with only two points this is a second capsule over the same
            // segment.
            if (isLoop&&i== vector3s.Length-2)
            {
                p1 = vector3s[i + 1];
                p2 = vector3s[0];
                c2d = new GameObject("cc2d").AddComponent<CapsuleCollider2D>();
                c2d.size = new Vector2(Vector2.Distance(p1, p2) + lineRenderer.startWidth, width);
                c2d.direction = CapsuleDirection2D.Horizontal;
                colliders.Add(c2d);
                t = c2d.transform;
                t.parent = parent;
                t.localScale = Vector3.one;
                t.localPosition = (p1 + p2) * 0.5f;
                t.localRotation = Quaternion.Euler(0, 0, WJUtils.CalcIncludedAngle(new Vector2(1, 0), ((p2 - p1).normalized)));
                c2d.density = density;
            }
           
        }
        return colliders;

    }

    public static PolygonCollider2D TrajectoryCreatePolygonCollider(LineRenderer lineRenderer,float line_width, float density = 1f, bool isLoop = false)
    {
        // GetComponent returns null when there is none, so a PolygonCollider2D is expected on the
        // line's GameObject already.
        PolygonCollider2D collider2D = lineRenderer.gameObject.GetComponent<PolygonCollider2D>();
        // With fewer than two points there is no segment, so the collider is disabled and null is
        // returned. A line that has grown since gets it back.
        if (lineRenderer.positionCount < 2)
        {
            collider2D.enabled = false;
            return null;
        }
        collider2D.enabled = true;
     

        //偏移值方向（宽的一半）
        float width_offset = line_width * 0.5f;
        // The outline is built in one list: first the left side of travel from point 0 to the last
        // point, then the right side back to point 0, plus two extra points for loops. Each
        // Vector3 sum converts to Vector2 on Add, dropping z.
        List<Vector2> points_tmp = new List<Vector2>();
        Vector2[] points;
        //拿到每一个前后两个点
        for (int i = 0; i < lineRenderer.positionCount; i++)
        {
            if (i == 0)
            {
                if (isLoop)
                {
                    // For a closed line, point 0 is a corner between the last point and point 1
                    // and gets the same miter as interior points.
                    float angle_min = GetAngleMin(lineRenderer.GetPosition(lineRenderer.positionCount - 1), lineRenderer.GetPosition(0), lineRenderer.GetPosition(1));
                    Vector3 v = V3RotateAround(lineRenderer.GetPosition(1) - lineRenderer.GetPosition(0), (angle_min * 0.5f));
                    float tan_length = Mathf.Abs(angle_min);
                    if (tan_length <= 40)
                    {
                        tan_length = 40;
                    }
                    float sin_num = Mathf.Sin(Mathf.Deg2Rad * tan_length * 0.5f);
                    float newLength = width_offset / sin_num;
                    if (angle_min < 0)
                    {
                        newLength = -newLength;
                    }
                    points_tmp.Add(v.normalized * newLength + lineRenderer.GetPosition(0));
                }
                else
                {
                    // Open start has no corner, so the offset is the first segment's direction
                    // rotated 90° counterclockwise, half a width long, i.e. the left side.
                    points_tmp.Add(V3RotateAround(lineRenderer.GetPosition(1) - lineRenderer.GetPosition(0), 90).normalized * width_offset + lineRenderer.GetPosition(0));
                }

            }
            else if (i == lineRenderer.positionCount - 1)
            {
                if (isLoop)
                {
                    float angle_min = GetAngleMin(lineRenderer.GetPosition(lineRenderer.positionCount - 2), lineRenderer.GetPosition(lineRenderer.positionCount - 1), lineRenderer.GetPosition(0));
                    Vector3 v = V3RotateAround((lineRenderer.GetPosition(0) - lineRenderer.GetPosition(lineRenderer.positionCount - 1)), (angle_min * 0.5f));
                    float tan_length = Mathf.Abs(angle_min);
                    if (tan_length <= 40)
                    {
                        tan_length = 40;
                    }
                    float sin_num = Mathf.Sin(Mathf.Deg2Rad * tan_length * 0.5f);
                    float newLength = width_offset / sin_num;
                    if (angle_min < 0)
                    {
                        newLength = -newLength;
                    }
                    points_tmp.Add((v.normalized * newLength + lineRenderer.GetPosition(lineRenderer.positionCount - 1)));
                }
                else
                {
                    // Rotating by -90 and scaling by -width_offset equals +90 with positive
                    // length, so this is again the left side of the last segment.
                    points_tmp.Add(V3RotateAround(lineRenderer.GetPosition(i) - lineRenderer.GetPosition((i - 1)), -90).normalized * -width_offset + lineRenderer.GetPosition(i));
                }

            }
            else
            {
                // GetAngleMin gives the signed interior angle at i (positive for a left turn, 180
                // for straight). Rotating the outgoing direction by half of it points along the
                // bisector, and half width / sin(half angle) is where both offset edges meet; e.g.
                // width 2 at a 90° corner gives 1 / sin 45° ≈ 1.414, and straight gives 1 / sin
                // 90° = 1.
                float angle_min = GetAngleMin(lineRenderer.GetPosition(i - 1), lineRenderer.GetPosition(i), lineRenderer.GetPosition(i + 1));
                Vector3 v = V3RotateAround((lineRenderer.GetPosition(i + 1) - lineRenderer.GetPosition(i)), (angle_min * 0.5f));
                float tan_length = Mathf.Abs(angle_min);
                // Angles under 40° are raised to 40 so sharp corners don't throw the point far:
                // with width 2 a 10° corner would need 1 / sin 5° ≈ 11.5, but gets 1 / sin 20° ≈
                // 2.9.
                if (tan_length <= 40)
                {
                    tan_length = 40;
                }
                float sin_num = Mathf.Sin(Mathf.Deg2Rad * tan_length * 0.5f);
                float newLength = width_offset / sin_num;
                // Negating for right turns (negative angles) keeps every forward-pass point on the
                // left side of travel.
                if (angle_min < 0)
                {
                    newLength = -newLength;
                }
                points_tmp.Add((v.normalized * (newLength) + lineRenderer.GetPosition(i)));
            }
        }
        // The second pass walks backwards and puts each vertex on the right side, so the polygon
        // wraps around the stroke.
        for (int i = lineRenderer.positionCount - 1; i >= 0; i--)
        {
            if (i == 0)
            {
                if (isLoop)
                {
                    float angle_min = GetAngleMin(lineRenderer.GetPosition(lineRenderer.positionCount - 1), lineRenderer.GetPosition(0), lineRenderer.GetPosition(1));
                    // Reversing the direction flips v, so with the same sign rule as the forward
                    // pass this point lands on the right side.
                    Vector3 v = V3RotateAround(lineRenderer.GetPosition(0) - lineRenderer.GetPosition(1), (angle_min * 0.5f));
                    float tan_length = Mathf.Abs(angle_min);
                    if (tan_length <= 40)
                    {
                        tan_length = 40;
                    }
                    float sin_num = Mathf.Sin(Mathf.Deg2Rad * tan_length * 0.5f);
                    float newLength = width_offset / sin_num;
                    if (angle_min < 0)
                    {
                        newLength = -newLength;
                    }
                    points_tmp.Add(v.normalized * (newLength) + lineRenderer.GetPosition(0));
                }
                else
                {
                    // Same perpendicular as the open start with negative length, giving the right
                    // side.
                    points_tmp.Add(V3RotateAround(lineRenderer.GetPosition(1) - lineRenderer.GetPosition(0), 90).normalized * -width_offset + lineRenderer.GetPosition(0));
                }

            }
            else if (i == lineRenderer.positionCount - 1)
            {

                if (isLoop)
                {
                    float angle_min = GetAngleMin(lineRenderer.GetPosition(lineRenderer.positionCount - 2), lineRenderer.GetPosition(lineRenderer.positionCount - 1), lineRenderer.GetPosition(0));
                    Vector3 v = V3RotateAround(lineRenderer.GetPosition(lineRenderer.positionCount - 1) - lineRenderer.GetPosition(0), angle_min * 0.5f);
                    float tan_length = Mathf.Abs(angle_min);
                    if (tan_length <= 40)
                    {
                        tan_length = 40;
                    }
                    float sin_num = Mathf.Sin(Mathf.Deg2Rad * tan_length * 0.5f);
                    float newLength = width_offset / sin_num;
                    if (angle_min < 0)
                    {
                        newLength = -newLength;
                    }
                    points_tmp.Add(v.normalized * newLength + lineRenderer.GetPosition(lineRenderer.positionCount - 1));
                }
                else
                {
                    // A -90 rotation with positive length gives the right side of the last
                    // segment.
                    points_tmp.Add(V3RotateAround(lineRenderer.GetPosition(i) - lineRenderer.GetPosition((i - 1)), -90).normalized * width_offset + lineRenderer.GetPosition(i));
                }

            }
            else
            {
                float angle_min = GetAngleMin(lineRenderer.GetPosition(i - 1), lineRenderer.GetPosition(i), lineRenderer.GetPosition(i + 1));
                Vector3 v = V3RotateAround((lineRenderer.GetPosition(i + 1) - lineRenderer.GetPosition(i)), (angle_min * 0.5f));
                float tan_length = Mathf.Abs(angle_min);
                if (tan_length <= 40)
                {
                    tan_length = 40;
                }
                float sin_num = Mathf.Sin(Mathf.Deg2Rad * tan_length * 0.5f);
                float newLength = width_offset / sin_num;
                // Uses the same v as the forward pass but the opposite sign test, so the point
                // mirrors the forward one across the vertex onto the right side.
                if (angle_min > 0)
                {
                    newLength = -newLength;
                }
                points_tmp.Add(v.normalized * (newLength) + lineRenderer.GetPosition(i));
            }

        }
        // For closed lines two more points repeat the last vertex's right-side then left-side
        // offsets, so after point 0's right side the outline runs along the closing segment,
        // crosses the stroke at the last point and returns to the first left-side point.
        if (isLoop)
        {
            float angle_min = GetAngleMin(lineRenderer.GetPosition(lineRenderer.positionCount - 2), lineRenderer.GetPosition(lineRenderer.positionCount - 1), lineRenderer.GetPosition(0));
            Vector3 v = V3RotateAround(lineRenderer.GetPosition(lineRenderer.positionCount - 1) - lineRenderer.GetPosition(0), angle_min * 0.5f);
            float tan_length = Mathf.Abs(angle_min);
            if (tan_length <= 40)
            {
                tan_length = 40;
            }
            float sin_num = Mathf.Sin(Mathf.Deg2Rad * tan_length * 0.5f);
            float newLength = width_offset / sin_num;
            if (angle_min < 0)
            {
                newLength = -newLength;
            }
            points_tmp.Add(v.normalized * newLength + lineRenderer.GetPosition(lineRenderer.positionCount - 1));
        }

        // This equals the forward pass's last point, the left-side offset at the last vertex.
        if (isLoop)
        {
            float angle_min = GetAngleMin(lineRenderer.GetPosition(lineRenderer.positionCount - 2), lineRenderer.GetPosition(lineRenderer.positionCount - 1), lineRenderer.GetPosition(0));
            Vector3 v = V3RotateAround(lineRenderer.GetPosition(0) - lineRenderer.GetPosition(lineRenderer.positionCount - 1), angle_min * 0.5f);
            float tan_length = Mathf.Abs(angle_min);
            if (tan_length <= 40)
            {
                tan_length = 40;
            }
            float sin_num = Mathf.Sin(Mathf.Deg2Rad * tan_length * 0.5f);
            float newLength = width_offset / sin_num;
            if (angle_min < 0)
            {
                newLength = -newLength;
            }
            points_tmp.Add((v.normalized * (newLength) + lineRenderer.GetPosition(lineRenderer.positionCount - 1)));
        }
        points = new Vector2[points_tmp.Count];
        for (int i = 0; i < points_tmp.Count; i++)
        {
            points[i] = points_tmp[i];
        }
        // Assigning points replaces the collider's main path with the new outline, so repeated
        // calls rebuild it rather than add to it.
        collider2D.points = points;
        return collider2D;
    }


    /// <summary>
    /// 获取夹角及其方向(1-2-3)
    /// </summary>
    public static float GetAngleMin(Vector3 a, Vector3 b, Vector3 c)
    {
        //1,获取夹角

       
        //点1到2,点3到2的向量
        Vector3 _dirA = (b - a);

        // Both vectors point into b, so Vector3.Angle between them is the interior angle at b: 180
        // for a straight line, smaller as the turn sharpens.
        Vector3 _dirB = (b - c);

        //把点2看作原点，垂直坐标系，y轴方向

        Vector3 dirPerpY = Quaternion.Euler(0, 0, -90) * (b - a).normalized;

    
        // Draws 5-unit debug rays from b on every call, visible in the Scene view.
        Debug.DrawLine(b, b + _dirA.normalized * 5f, Color.green);
        Debug.DrawLine(b, b + _dirB.normalized * 5f, Color.red);


        //判断2,3向量在y方向投影
        float dotY = Vector3.Dot(dirPerpY, _dirB);
        //求夹角
        float angle = Vector3.Angle(_dirA, _dirB);

        // dirPerpY is the clockwise perpendicular of the incoming direction; a negative dot means
        // c lies to the right, so right turns come out negative. E.g. a (0,0), b (1,0), c (1,-1)
        // gives -90, while c (1,1) gives 90.
        if (dotY < 0)
        {
            angle = -angle;
        }

        else if (dotY == 0)
        {
            // When c lies exactly on the incoming line, straight on or doubled back, 180 is
            // returned, so the polygon builder uses a plain half-width offset there.
            angle = 180;
        }

        return angle;




    }


    /// <summary>
    /// 向量旋转
    /// </summary>
    public static Vector3 V3RotateAround(Vector3 source, float angle)
    {
        // Rotates about +z by degrees; positive angles turn counterclockwise in XY, e.g. (1,0,0)
        // by 90 gives (0,1,0).
        return Quaternion.AngleAxis(angle, new Vector3(0, 0, 1)) * source;
    }

    #region 获取角度定位偏移三角函数值
    /// <summary>
    /// 获取角度定位偏移sin值（顺正，逆负）
    /// </summary>
    public static float GetSinDir(Vector3 a, Vector3 b, Vector3 c)
    {
        // GetAngle's signed turning angle is halved, so a 90° left turn gives sin 45° ≈ 0.707, a
        // right turn -0.707, and straight returns 0.
        float angle = LineTool.GetAngle(a, b, c);

        angle = angle * 0.5f;
        if (angle == 0 || angle == 180)
        {
            return 0;
        }
        return Mathf.Sin(angle * Mathf.Deg2Rad);
    }

    /// <summary>
    /// 获取角度定位偏移tan值（顺正，逆负）
    /// </summary>
    public static float GetTanDir(Vector3 a, Vector3 b, Vector3 c)
    {
        float angle = LineTool.GetAngle(a, b, c);
        angle = angle * 0.5f;
        // A full reversal (turn 180, half 90) returns 0 instead of tan 90°; a 90° left turn gives
        // tan 45° = 1 and right turns give negative values.
        if (angle == 90 || angle == 180)
        {
            return 0;
        }
        return Mathf.Tan(angle * Mathf.Deg2Rad);
    }
    #endregion
    /// <summary>
    /// 获取夹角及其方向(1-2-3)
    /// </summary>
    public static float GetAngle(Vector3 a, Vector3 b, Vector3 c)
    {
        //1,获取夹角

       
        //点1到2,点2到3的向量
        Vector3 _dirA = (b - a);


        // Unlike GetAngleMin this uses the outgoing direction c-b, so Vector3.Angle is the turning
        // angle: 0 for straight, 180 for a reversal.
        Vector3 _dirB = (c - b);


        //把点2看作原点，垂直坐标系，y轴方向

        Vector3 dirPerpY = GetVerticalDir(b,a);



        Debug.DrawLine(b, b + _dirA.normalized * 5f, Color.green);
        Debug.DrawLine(b, b + _dirB.normalized * 5f, Color.red);


        //判断2,3向量在y方向投影
        float dotY = Vector3.Dot(dirPerpY, _dirB);
        //求夹角
        float angle = Vector3.Angle(_dirA, _dirB);

        // A positive dot with the clockwise perpendicular means a right turn, which is negated;
        // e.g. a (0,0), b (1,0), c (2,1) gives +45. Collinear points stay unsigned as 0 or 180.
        if (dotY > 0)
        {
            angle = -angle;
        }

        return angle;




    }

    /// <summary>
    /// 获取两点延长线方向的垂直方向单位向量
    /// </summary>
    public static Vector3 GetVerticalDir(Vector3 a, Vector3 b)
    {
        // Takes the direction from b to a and turns it 90° clockwise; e.g. a (1,0), b (0,0) give
        // (0,-1). Equal points normalize to the zero vector, so the result is zero.
        Vector3 _dirA = (a - b);


        Vector3 dirPerpY = Quaternion.Euler(0, 0, -90)*_dirA.normalized;

        return dirPerpY;
    }

    /// <summary>
    /// 获取绘制圆的点
    /// </summary>
    public static Vector2[] GetDrawCircleCollider(float radius = 50f, int pointCount = 100)
    {
        // Angles run clockwise from +y because x uses sin and y uses cos; e.g. radius 50 and
        // pointCount 100 give pos[0] = (0,50) and pos[25] ≈ (50,0), in an array of 103 points.
        Vector2[] pos = new Vector2[pointCount + 3];
        for (int i = 0; i < pointCount + 3; i++)
        {
            float x = Mathf.Sin(360.0f * i / pointCount * Mathf.Deg2Rad) * radius;
            float y = Mathf.Cos(360.0f * i / pointCount * Mathf.Deg2Rad) * radius;
            // The last three indices recompute their angles from i - pointCount, so they repeat
            // the first three, e.g. pos[100] equals pos[0]. A pointCount of 0 gives NaN
            // coordinates from 0/0.
            if (pointCount <= i)
            {
                x = Mathf.Sin(360.0f * (i - pointCount) / pointCount * Mathf.Deg2Rad) * radius;
                y = Mathf.Cos(360.0f * (i - pointCount) / pointCount * Mathf.Deg2Rad) * radius;
            }
            pos[i] = new Vector2(x, y);
        }
        return pos;
    }
}
