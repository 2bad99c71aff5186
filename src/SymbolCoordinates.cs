/// <summary>
/// A position on the reels: the reel and the row on it.
/// </summary>
public class SymbolCoordinates
{
	public int reel;
	public int row;

	public SymbolCoordinates(int reel, int row)
	{
		this.reel = reel;
		this.row = row;
	}
}
