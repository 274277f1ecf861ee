/// <summary>
/// Fills a triangle with its apex at the top centre and its base along the bottom with the texture.
/// </summary>
public class TriangleImgaeDraw : ImageDrawBase
{
}
