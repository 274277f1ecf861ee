/*
 * Static helpers that load a texture by name from UI/Texture and its Scene, Line and Pen
 * subfolders under Resources, loading again on every call; Resources.Load returns null for a
 * missing name.
 */
using UnityEngine;

public class UGUITexture
{
    public static Texture Getexture(string name)
    {
        return Resources.Load<Texture>("UI/Texture/" + name);
    }
    public static Texture GetSceneTexture(string name)
    {
        return Resources.Load<Texture>("UI/Texture/Scene/" + name);
    }
    public static Texture GetLineTexture(string name)
    {
        return Resources.Load<Texture>("UI/Texture/Line/" + name);
    }
    public static Texture GetPenTexture(string name)
    {
        return Resources.Load<Texture>("UI/Texture/Pen/" + name);
    }
}
