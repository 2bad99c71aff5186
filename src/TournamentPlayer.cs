/// <summary>
/// The player in a buy-in tournament: the credits won on tournament spins count as its score.
/// </summary>
public class TournamentPlayer
{
	public decimal score;
}
