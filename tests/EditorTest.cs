using System.IO;
using UnityEngine;

/// <summary>Starts the editor scene with a level folder set, and opens a level in the editor.</summary>
public abstract class EditorTest : SceneTest
{
    protected string Levels { get { return Path.Combine(Dir, "levels"); } }
    protected string LevelFile(string key) { return Path.Combine(Levels, "MapConfig", "level_" + key); }
    protected const string Editor = "Canvas/Edit_MapEditor(Clone)";

    /// <summary>EditScene with the level folder typed in, as a person does first.</summary>
    protected void StartEditor()
    {
        Scene.Start("EditScene");
        Do("type InputPath " + Levels);
    }

    /// <summary>Opens the level with the key (writing its file first when json is given) and returns the editor.</summary>
    protected EditMapEditor OpenLevel(string json = null, int index = 0)
    {
        StartEditor();
        if (json != null)
        {
            File.WriteAllText(LevelFile((1001 + index).ToString()), json);
        }
        Do("click \"Canvas/Edit_MapLis/Scroll View/Content/" + index + "/btn_select\"");
        return Obj(Editor).GetComponent<EditMapEditor>();
    }

    /// <summary>The list rows' labels, in order.</summary>
    protected string[] Rows()
    {
        Transform content = Obj(Editor + "/Edit/ListPanel/ObjContent").transform;
        string[] rows = new string[content.childCount];
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = content.GetChild(i).Find("Name").GetComponent<UnityEngine.UI.Text>().text;
        }
        return rows;
    }
}
