using UnityEngine.UI;

/// <summary>
/// The level's heads-up panel in the game; Inst is the one open, if any.
/// </summary>
public class LevelUI : EffectWidget
{
    public static LevelUI Inst;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
        Inst = this;
    }

    /// <summary>
    /// Shows the seconds left before the level ends.
    /// </summary>
    public void CutDown(int secondsLeft)
    {
        WJUtils.FindComponent<Text>(gameObject, "lb_cutdown").text = secondsLeft.ToString();
    }
}
