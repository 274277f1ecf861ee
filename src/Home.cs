namespace Panel
{
    /// <summary>
    /// The game's home panel, opened by GameScene under the canvas.
    /// </summary>
    public class Home : EffectWidget
    {
    }
}
