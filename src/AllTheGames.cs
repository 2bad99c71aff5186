/// <summary>
/// The games an App prefab exists for, at Resources/game/&lt;game&gt;/SlotsApp_&lt;game&gt;.
/// </summary>
public enum AllTheGames
{
	BibleSlots,
	SlotsHeaven,
	FairyTale,
	SlotsRomance,
	Umbrella,
	Favorites,
	LilWayneSlots,
	PresidentObamaSlots,
	AgeOfEnchantments,
	SexySlots,
	Shakespeare,
	PharaohsPlunder,
	SlotsBest
}
