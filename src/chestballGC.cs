/// <summary>
/// Chest ball view; m_chestball holds the last chest ball the match server sent.
/// </summary>
public class chestballGC : newSprite
{
	public static TChestBall m_chestball;
}
