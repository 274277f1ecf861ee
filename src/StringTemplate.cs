using System.Collections.Generic;
using System.Text;

/// <summary>
/// Fixed table of the texts shown by key, such as "@1009"; a text may hold {0} for an argument.
/// </summary>
public class StringTemplate
{
    public string key;
    public string Text;

    protected static Dictionary<string, StringTemplate> msData = new Dictionary<string, StringTemplate>();
    protected static bool msIsInit = false;

    /// <summary>
    /// Fills the table only once; after that the same shared dictionary is returned on every call.
    /// </summary>
    public static Dictionary<string, StringTemplate> Dic()
    {
        if (msIsInit == false)
        {
            msIsInit = true;
            Add("@1009", "第{0}关");
            Add("@1078", "请先设置关卡路径");
            Add("@1079", "关卡路径不能为空");
            Add("@1086", "角度2");
            Add("@1096", "金币数量");
            Add("@1105", "关卡1001的文字提示");
            Add("@1106", "关卡1010的文字提示");
            Add("@1107", "关卡1019的文字提示");
        }
        return msData;
    }

    private static void Add(string key, string text)
    {
        StringTemplate sTemp = new StringTemplate();
        sTemp.key = key;
        sTemp.Text = text;
        msData.Add(sTemp.key, sTemp);
    }

    /// <summary>取得模板</summary>
    public static StringTemplate Tem(params object[] keys)
    {
        Dic();
        // Needs at least one key; parts are joined with ':' and an unknown key gives null.
        StringBuilder sb = new StringBuilder(keys[0].ToString());
        for (int i = 1; i < keys.Length; i++)
        {
            sb.Append(":").Append(keys[i].ToString());
        }

        StringTemplate tem;
        if (msData.TryGetValue(sb.ToString(), out tem))
        {
            return tem;
        }
        return null;
    }
}
