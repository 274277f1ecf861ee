/*
 * Draws a helper path from JSON points by cloning a template line image for each segment, each
 * clone with a matching box collider. InitData pairs the vec values into lis_Position, then clones
 * one image per consecutive pair, plus a closing segment when loop is 1. CloseAssistDrawLine later
 * disables all those colliders but leaves the images shown.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ObjectTips : EffectWidget
{
    public JsonData Json_LineData;
    private Image mSp_Line;
    private List<BoxCollider2D> lis_BoxCollider2D = new List<BoxCollider2D>();//辅助线上的碰撞体

    public List<Vector2> lis_Position = new List<Vector2>();

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
        mSp_Line = WJUtils.FindComponent<Image>(gameObject, "line");
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        InitData();
    }

    private void InitData()
    {
        string[] linepos = Json_LineData["linepos"].ToString().Split('|');
        bool IsLoop = int.Parse(Json_LineData["loop"].ToString()) == 1;
        string[] vec = Json_LineData["vec"].ToString().Split('|');
        // Values are read in x|y pairs, and an odd trailing value is ignored.
        for (int i = 0; i < vec.Length - 1; i += 2)
        {
            float x = float.Parse(vec[i]);
            float y = float.Parse(vec[i + 1]);
            lis_Position.Add(new Vector2(x, y));
        }
        Vector2 start = Vector2.zero;

        for (int i = 0; i < lis_Position.Count; i++)
        {
            if (i == 0)
            {
                start = lis_Position[0];
            }
            else
            {
                CreateImage(start, lis_Position[i]);
                start = lis_Position[i];
                if (i == lis_Position.Count - 1 & IsLoop)
                {
                    CreateImage(lis_Position[i], lis_Position[0]);
                }
            }
        }

        // Only the template moves here. The clones already hold the positions set in CreateImage.
        mSp_Line.rectTransform.anchoredPosition = new Vector2(float.Parse(linepos[0]), float.Parse(linepos[1]));
    }

    void CreateImage(Vector2 a, Vector2 b)
    {
        Image image = Instantiate(mSp_Line, transform);
        image.gameObject.SetActive(true);
        float distance = Vector2.Distance(a, b);
        // Length comes from the segment and thickness from the sprite's texture height. A segment
        // from (0,0) to (0,100) becomes 100 long, centred at (0,50) and turned to its angle from
        // +x.
        image.rectTransform.sizeDelta = new Vector2(distance, image.sprite.textureRect.height);
        BoxCollider2D bc1 = image.gameObject.GetComponent<BoxCollider2D>();
        bc1.size = image.rectTransform.sizeDelta;
        image.rectTransform.anchoredPosition = (b + a) * 0.5f;
        image.rectTransform.localEulerAngles = new Vector3(0, 0, WJUtils.CalcIncludedAngle(new Vector2(1, 0), (b - a).normalized));
        lis_BoxCollider2D.Add(bc1);
    }

    public void CloseAssistDrawLine()
    {
        for (int i = 0; i < lis_BoxCollider2D.Count; i++)
        {
            lis_BoxCollider2D[i].enabled = false;
        }
    }
}
