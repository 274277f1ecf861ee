/*
 * Holds a static table of three text templates keyed by string id, each naming a string key and a
 * prefab. Dic fills the table once, guarded by msIsInit, and both lookups call it first. Lis
 * returns the entries whose key starts with the given parts joined by colons, and Tem returns the
 * entry whose key equals them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class EditStringTemplate
{
    public string key;
    public string StringTempKey;
    public string PrefabName;

    protected static Dictionary<string, EditStringTemplate> msData = new Dictionary<string, EditStringTemplate>();
    protected static bool msIsInit = false;

    

    /// <summary>
    /// Adding ':' to both sides makes whole segments match: Lis("1001") finds "1001" but would not
    /// match a "10010". With no arguments the prefix is empty, so every entry is returned.
    /// </summary>
    public static List<EditStringTemplate> Lis(params object[] keys)
    {
        Dic();
        string key = string.Empty;
        for (int i = 0; i < keys.Length; i++)
        {
            key += keys[i].ToString() + ":";
        }


        List<EditStringTemplate> list = new List<EditStringTemplate>();
        foreach (var item in msData)
        {
            if ((item.Key + ":").StartsWith(key))
            {
                list.Add(item.Value);
            }
        }
        return list;
    }

    public static Dictionary<string, EditStringTemplate> Dic()
    {
        if (msIsInit == false)
        {
            msIsInit = true;
            EditStringTemplate sTemp = new EditStringTemplate();
            sTemp.key = "1001";
            sTemp.StringTempKey = "@1105";
            sTemp.PrefabName = "text_level_1001";
            msData.Add(sTemp.key, sTemp);

            sTemp = new EditStringTemplate();
            sTemp.key = "1002";
            sTemp.StringTempKey = "@1106";
            sTemp.PrefabName = "text_level_1010";
            msData.Add(sTemp.key, sTemp);
            
            sTemp = new EditStringTemplate();
            sTemp.key = "1003";
            sTemp.StringTempKey = "@1107";
            sTemp.PrefabName = "text_level_1019";
            msData.Add(sTemp.key, sTemp);
        }
        return msData;
    }


    /// <summary>取得模板</summary>
    public static EditStringTemplate Tem(params object[] keys)
    {
        // Parts are joined with ':' for an exact match, so Tem(1001) looks up "1001" and returns
        // null when there is none. At least one key is required, or keys[0] throws.
        Dic();
        StringBuilder sb = new StringBuilder(keys[0].ToString());
        if (keys.Length > 1)
            for (int i = 1; i < keys.Length; i++)
            {
                sb.Append(":").Append(keys[i].ToString());
            }

        EditStringTemplate tem;
        if (msData.TryGetValue(sb.ToString(), out tem))
        {
            return tem;
        }
        return null;
    }
}
