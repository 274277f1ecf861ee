/*
 * Loads sprite atlases from Resources on first request and caches them per AtlasType for the rest
 * of the run.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UGUIAtlas
{
    public enum AtlasType
    {
        Game,//游戏图集
       
    }

    static Dictionary<AtlasType, SpriteAtlas> atlas = new Dictionary<AtlasType, SpriteAtlas>();
    public static Sprite GetSprite(AtlasType type, string name)
    {
        if (!atlas.ContainsKey(type))
        {
            // The enum name forms the path, so Game loads UI/Atlas/Game.
            atlas[type] = Resources.Load<SpriteAtlas>("UI/Atlas/" + type.ToString());
        }
        return atlas[type].GetSprite(name);
    }
}
