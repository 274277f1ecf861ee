using LitJson;

/// <summary>
/// Editable coin pile: built like the pig, with the options panel's second field setting the
/// number of coins, which it saves as "CoinCount".
/// </summary>
class EditFallCoin : EditPig
{
    /// <summary>
    /// How many coins the pile drops in the preview.
    /// </summary>
    private int CoinCount = 30;

    protected override EditMapEditor.TagerType Kind { get { return EditMapEditor.TagerType.FallCoin; } }
    protected override string JsonName { get { return "Edit_FallCoin"; } }

    void Awake()
    {
        InitUI();
        sEditorLis.ED_ChangeRectObj_02 += OnChangeCoinCount;//金币数量
        sEditorLis.ChangeInput02(CoinCount);
    }

    /// <summary>
    /// The count is whole, so 12.7 gives 12.
    /// </summary>
    private void OnChangeCoinCount(float count)
    {
        CoinCount = (int)count;
    }

    /// <summary>
    /// Reads what the pig reads, and "CoinCount" as a whole number; a missing key or bad text throws.
    /// </summary>
    public new void LoadJson(JsonData Json_LineData)
    {
        base.LoadJson(Json_LineData);
        CoinCount = int.Parse(Json_LineData["CoinCount"].ToString());
        sEditorLis.ChangeInput02(CoinCount);
    }

    public new string ToJson()
    {
        return base.ToJson() + ",\"CoinCount\":\"" + CoinCount + "\"";
    }
}
