/// <summary>
/// How the store names the game's currency.
/// </summary>
public class CurrencyTheme
{
	public string MainCurrencyPrettyName;
}
