/// <summary>
/// A sprite by name with the size it is drawn at.
/// </summary>
public class SpriteInfo
{
    public string spriteName;
    public int width;
    public int height;

    public SpriteInfo(string spriteName, int width, int height)
    {
        this.spriteName = spriteName;
        this.width = width;
        this.height = height;
    }
}
