/// <summary>
/// Why a lobby machine's displays are updated.
/// </summary>
public enum UpdateCondition
{
	OnFirstCreated,
	OnServerUpdated,
	OnDownloaded,
	OnClickedUnlocked,
	OnClickedLocked,
}
