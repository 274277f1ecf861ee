using UnityEngine;

/// <summary>
/// Lookups and maths shared by the scripts.
/// </summary>
public static class WJUtils
{
    /// <summary>
    /// Finds the object of that exact name, the root itself or a descendant at any depth,
    /// inactive ones included, and returns its component T. Null when no such object has one.
    /// </summary>
    public static T FindComponent<T>(GameObject root, string childName) where T : Component
    {
        GameObject obj = FindGameObjectByNameInAllChildren(root, childName, typeof(T));
        return obj == null ? null : obj.GetComponent<T>();
    }

    /// <summary>
    /// Searches the root and then its children depth first, inactive ones included.
    /// </summary>
    public static GameObject FindGameObjectByNameInAllChildren(GameObject root, string name)
    {
        return FindGameObjectByNameInAllChildren(root, name, null);
    }

    private static GameObject FindGameObjectByNameInAllChildren(GameObject root, string name, System.Type component)
    {
        if (root.name == name && (component == null || root.GetComponent(component) != null))
        {
            return root;
        }
        Transform tran = root.transform;
        for (int i = 0; i < tran.childCount; i++)
        {
            GameObject found = FindGameObjectByNameInAllChildren(tran.GetChild(i).gameObject, name, component);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// The signed angle in degrees that turns from onto to, counter-clockwise positive: from (1,0)
    /// to (0,-1) gives -90.
    /// </summary>
    public static float CalcIncludedAngle(Vector2 from, Vector2 to)
    {
        return Mathf.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * Mathf.Rad2Deg;
    }
}
