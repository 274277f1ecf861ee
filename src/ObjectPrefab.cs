/*
 * Instantiates the scene prefab named by "prefab_name" under this object. Its local position comes
 * from "pos" ("x|y") and its z rotation from "rot".
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ObjectPrefab : EffectWidget {

    public JsonData Json_LineData;

    void Start()
    {
        LoadJson(Json_LineData);
    }

    void LoadJson(JsonData Json_LineData)
    {
        string name = Json_LineData["prefab_name"].ToString();
        string[] p_position = Json_LineData["pos"].ToString().Split('|');
        string rot = Json_LineData["rot"].ToString();

        // Any exception from instantiating or parsing inside this block is caught and logged as an
        // error, so a failure here does not stop the caller.
        try
        {
            GameObject gameObject = Common.InstantiateDump("UI/Prefab/ScenePrefab/P_" + name, transform.gameObject);
            gameObject.transform.localPosition = new Vector2(float.Parse(p_position[0]), float.Parse(p_position[1]));
            gameObject.transform.localEulerAngles = new Vector3(0, 0, float.Parse(rot));
    }
        catch (System.Exception)
        {
            Debug.LogError("没有这个物体的预制");
        }
    }
}
