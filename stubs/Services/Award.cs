// Stand-in for an award the game server holds for the player (no server here): only a test queues one, with ServerHandler.QueueAward.
public class Award
{
	public string id;
	public string kind;
	public int amount;
}
