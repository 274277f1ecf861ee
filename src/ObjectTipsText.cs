using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text hint built from level JSON: the prefab UI/Prefab/TipsText/&lt;prefab_name&gt;, with its text
/// moved to "pos" when the level gives one.
/// </summary>
public class ObjectTipsText : EffectWidget
{
    public JsonData Json_LineData;

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        LoadJson(Json_LineData);
    }

    private void LoadJson(JsonData Json_LineData)
    {
        string prefab_name = Json_LineData["prefab_name"].ToString();

        // A missing prefab or template only logs an error, so the level still loads without this
        // hint.
        try
        {
            GameObject prefab = Common.InstantiateDump("UI/Prefab/TipsText/" + prefab_name, gameObject);
            EditStringTemplate temp = EditStringTemplate.Lis().Find(t => t.PrefabName == prefab_name);
            Text txt = WJUtils.FindComponent<Text>(prefab, temp.StringTempKey);
            if (Json_LineData.ContainsKey("pos"))
            {
                string[] pos = Json_LineData["pos"].ToString().Split('|');
                txt.rectTransform.anchoredPosition = new Vector2(float.Parse(pos[0]), float.Parse(pos[1]));
            }
        }
        catch (System.Exception)
        {
            Debug.LogError("没有这个物体的预制");
        }
    }
}
