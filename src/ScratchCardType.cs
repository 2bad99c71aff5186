/// <summary>
/// The scratch card a paid purchase comes with, from the cheapest tier to the dearest
/// (data/scratch_cards).
/// </summary>
public enum ScratchCardType
{
	Bronze,
	Silver,
	Gold
}
