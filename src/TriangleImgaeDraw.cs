/// <summary>
/// The graphic of a triangular solid, whose collider has its apex at the top centre and its base
/// along the bottom. It shows the texture as ImageDrawBase does; cutting it to the triangle is the
/// renderer's part, which is left out.
/// </summary>
public class TriangleImgaeDraw : ImageDrawBase
{
}
