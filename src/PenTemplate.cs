using System.Collections.Generic;

/// <summary>
/// Fixed table of the pen hints; PrefabName names both the prefab under UI/Prefab/TipsPen/ and
/// the animation it plays.
/// </summary>
public class PenTemplate
{
    public string key;
    public string PrefabName;

    protected static Dictionary<string, PenTemplate> msData = new Dictionary<string, PenTemplate>();
    protected static bool msIsInit = false;

    /// <summary>
    /// Matches by key prefix on ':' boundaries; no keys returns every pen hint.
    /// </summary>
    public static List<PenTemplate> Lis(params object[] keys)
    {
        Dic();
        string key = string.Empty;
        for (int i = 0; i < keys.Length; i++)
        {
            key += keys[i].ToString() + ":";
        }

        List<PenTemplate> list = new List<PenTemplate>();
        foreach (var item in msData)
        {
            if ((item.Key + ":").StartsWith(key))
            {
                list.Add(item.Value);
            }
        }
        return list;
    }

    /// <summary>
    /// Fills the table only once; after that the same shared dictionary is returned on every call.
    /// </summary>
    public static Dictionary<string, PenTemplate> Dic()
    {
        if (msIsInit == false)
        {
            msIsInit = true;
            PenTemplate sTemp = new PenTemplate();
            sTemp.key = "1001";
            sTemp.PrefabName = "pen_line";
            msData.Add(sTemp.key, sTemp);

            sTemp = new PenTemplate();
            sTemp.key = "1002";
            sTemp.PrefabName = "pen_curve";
            msData.Add(sTemp.key, sTemp);

            sTemp = new PenTemplate();
            sTemp.key = "1003";
            sTemp.PrefabName = "pen_circle";
            msData.Add(sTemp.key, sTemp);
        }
        return msData;
    }
}
