/// <summary>
/// Starts daily goals on the main thread. For the six listed games, initializeOnMainThread gives
/// the shared DailyGoalsManager a slots goal set and a slots helper. For any other game this
/// component initializes nothing.
/// </summary>
public class SlotsDailyGoalsComponent : AppComponent
{
	public override bool RunInMainThread
	{
		get
		{
			return true;
		}
	}

	public SlotsDailyGoalsComponent(string gameName, string gameObjectName)
		: base(gameName, gameObjectName)
	{
		componentName = "SlotsDailyGoalComponent";
	}

	public override void initializeOnMainThread()
	{
		switch (SlotsApp.getGame())
		{
		case SlotsApp.GameNames.Favorites:
		case SlotsApp.GameNames.BibleSlots:
		case SlotsApp.GameNames.FairyTale:
		case SlotsApp.GameNames.SlotsRomance:
		case SlotsApp.GameNames.PresidentObamaSlots:
		case SlotsApp.GameNames.SlotsBest:
			Log("InitSlotsDailyGoalComponent");
			MonoSingletonSelfGenerating<DailyGoalsManager>.Instance.InitDailyGoals(new SlotsGameplayGoalSet(), new SlotsDailyGoalsHelper());
			break;
		}
	}
}
