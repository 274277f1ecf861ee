/// <summary>
/// Game rules over the template tables.
/// </summary>
public static class API
{
    /// <summary>
    /// A level can be played when it exists and is not a reserved (IsNull) id.
    /// </summary>
    public static bool LevelIsUnlock(MapTemplate map)
    {
        return map != null && !map.IsNull;
    }

    /// <summary>
    /// The stage that holds the level id, or null when none does.
    /// </summary>
    public static StageTemplate GetStageTempByMapTemp(int levelId)
    {
        foreach (StageTemplate stage in StageTemplate.Dic().Values)
        {
            if (levelId >= stage.FirstLevel && levelId <= stage.LastLevel)
            {
                return stage;
            }
        }
        return null;
    }
}
