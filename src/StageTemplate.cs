using System.Collections.Generic;

/// <summary>
/// Fixed table of the stages: icon is the stage's 1-based number, and it holds the levels with ids
/// from FirstLevel to LastLevel.
/// </summary>
public class StageTemplate
{
    public string key;
    public int icon;
    public int FirstLevel;
    public int LastLevel;

    protected static Dictionary<string, StageTemplate> msData = new Dictionary<string, StageTemplate>();
    protected static bool msIsInit = false;

    /// <summary>
    /// Fills the table only once: three stages of ten levels, 1001-1010, 1011-1020 and 1021-1030.
    /// </summary>
    public static Dictionary<string, StageTemplate> Dic()
    {
        if (msIsInit == false)
        {
            msIsInit = true;
            for (int i = 1; i <= 3; i++)
            {
                StageTemplate sTemp = new StageTemplate();
                sTemp.key = i.ToString();
                sTemp.icon = i;
                sTemp.FirstLevel = 991 + i * 10;
                sTemp.LastLevel = 1000 + i * 10;
                msData.Add(sTemp.key, sTemp);
            }
        }
        return msData;
    }
}
