using System.Collections.Generic;
using System.Text;

/// <summary>
/// Fixed table of the levels, keyed by the level id ("1001", "1002"...); MapIndex is the level's
/// number as shown. Rows marked IsNull are reserved ids that hold no level yet.
/// </summary>
public class MapTemplate
{
    public string key;
    public int MapIndex;
    public bool IsNull;

    protected static Dictionary<string, MapTemplate> msData = new Dictionary<string, MapTemplate>();
    protected static bool msIsInit = false;

    /// <summary>
    /// Matches by key prefix on ':' boundaries; no keys returns every level in id order.
    /// </summary>
    public static List<MapTemplate> Lis(params object[] keys)
    {
        Dic();
        string key = string.Empty;
        for (int i = 0; i < keys.Length; i++)
        {
            key += keys[i].ToString() + ":";
        }

        List<MapTemplate> list = new List<MapTemplate>();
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
    /// Fills the table only once: levels 1001-1030 numbered 1-30, then ids 1031-1040 reserved.
    /// </summary>
    public static Dictionary<string, MapTemplate> Dic()
    {
        if (msIsInit == false)
        {
            msIsInit = true;
            for (int i = 1; i <= 40; i++)
            {
                MapTemplate sTemp = new MapTemplate();
                sTemp.key = (1000 + i).ToString();
                sTemp.MapIndex = i;
                sTemp.IsNull = i > 30;
                msData.Add(sTemp.key, sTemp);
            }
        }
        return msData;
    }

    /// <summary>取得模板</summary>
    public static MapTemplate Tem(params object[] keys)
    {
        Dic();
        // Needs at least one key; parts are joined with ':' and an unknown key gives null.
        StringBuilder sb = new StringBuilder(keys[0].ToString());
        for (int i = 1; i < keys.Length; i++)
        {
            sb.Append(":").Append(keys[i].ToString());
        }

        MapTemplate tem;
        if (msData.TryGetValue(sb.ToString(), out tem))
        {
            return tem;
        }
        return null;
    }
}
