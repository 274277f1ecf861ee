/// <summary>
/// The graphic of a round solid, whose collider is a circle. It shows the texture as
/// ImageDrawBase does; cutting it to the circle is the renderer's part, which is left out.
/// </summary>
public class CircleImageDraw : ImageDrawBase
{
}
