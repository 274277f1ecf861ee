using System.IO;
using System.Text;

/// <summary>
/// Level files in the folder the editor works on: the level JSON under MapConfig and the
/// thumbnails under MapBrief.
/// </summary>
public static class ResourceManager
{
    /// <summary>
    /// Creates the folder (and the folders above it) if it is missing.
    /// </summary>
    public static void CreateFile(string directory)
    {
        Directory.CreateDirectory(directory);
    }

    /// <summary>
    /// Writes the text as the file fileName in the folder, replacing an older one.
    /// </summary>
    public static void CreateFile(string directory, string fileName, string content)
    {
        CreateFile(directory);
        File.WriteAllText(Path.Combine(directory, fileName), content, new UTF8Encoding(false));
    }

    /// <summary>
    /// The text of the file, or null when there is no such file.
    /// </summary>
    public static string LoadFile(string directory, string fileName)
    {
        string path = Path.Combine(directory, fileName);
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    /// <summary>
    /// The bytes of fileName + ".png" in the folder, or null when there is no such file.
    /// </summary>
    public static byte[] LoadImageByte(string directory, string fileName)
    {
        string path = Path.Combine(directory, fileName + ".png");
        return File.Exists(path) ? File.ReadAllBytes(path) : null;
    }
}
