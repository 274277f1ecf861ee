/// <summary>
/// Fills a circle, the largest that fits the object's rectangle, with the texture.
/// </summary>
public class CircleImageDraw : ImageDrawBase
{
}
