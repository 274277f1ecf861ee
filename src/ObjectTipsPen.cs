/*
 * In Start, spawns the hint-pen prefab named by prefab_name under this object and plays the
 * animator state of the same name, logging an error if any step throws.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ObjectTipsPen : EffectWidget
{
    public JsonData Json_LineData;
    // Use this for initialization
    void Start()
    {
        LoadJson(Json_LineData);
    }
    private void LoadJson(JsonData Json_LineData)
    {
        string titles = Json_LineData["prefab_name"].ToString();

        try
        {
            Common.InstantiateDump("UI/Prefab/TipsPen/" + titles, gameObject).GetComponent<Animator>().Play(titles);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("没有这个物体的预制");
        }
    }
}
