/// <summary>
/// Themed card animation; a quarter row holds one card per theme colour.
/// </summary>
public class themeAnimationGC : newSprite
{
	public enum themeColor { eLast = 3 }
}
