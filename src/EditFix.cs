/// <summary>
/// Editable fixed block: built like the pig, but its options panel also offers delete and copy,
/// and it saves under the name of the prefab it was made from.
/// </summary>
class EditFix : EditPig
{
    /// <summary>
    /// The prefab name, such as "Edit_Fix07", written as "name" by ToJson.
    /// </summary>
    public string Sname;

    protected override EditMapEditor.TagerType Kind { get { return EditMapEditor.TagerType.Fix; } }
    protected override string JsonName { get { return Sname; } }
}
